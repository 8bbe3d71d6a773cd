/*
 * Callback signatures for route results, service responses, notices, and property changes reported
 * by name.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

public delegate void ResponseHandler( ResponseResult result);


public delegate void ServiceResponseHandler( ServiceResponse response);

public delegate void NotificationHandler(Notice notice);

public delegate void SROptionsPropertyChanged( object sender, string propertyName );
