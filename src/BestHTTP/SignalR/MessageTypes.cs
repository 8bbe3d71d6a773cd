/*
 * Kinds of SignalR message, from keep-alive and data to method calls and progress.
 */
using System;

namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }
}
