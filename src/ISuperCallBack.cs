/*
 * Callback interfaces taking either no argument or one typed argument.
 */
using UnityEngine;

public interface ISuperCallBack0 {
	void Call();
}
public interface ISuperCallBack1<T> {
	void Call(T _t);
}
