/*
 * Lets a type receive one JSON value at a time, by key.
 */
using FullSerializer;

internal interface IJsonMap
{
    void SetValueForKey(string key, fsData val);
}
