/*
 * Deprecated registry that holds one View per type. GetView returns the stored view or registers a
 * new one, and RegisterView creates the view, stores it, then calls Init before OnRegister.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// @Deprecated Facade has been deprecated.
/// </summary>
[Obsolete("Facade has been deprecated.")]
public class Facade
{
    protected Dictionary<Type, View> _views = new Dictionary<Type, View>();

    public Facade()
    {
    }

    public View RegisterView(Type viewType)
    {
        var view = (View)Activator.CreateInstance(viewType);
        // Registering a type again replaces the stored view without calling OnUnregister on the
        // old one.
        _views[viewType] = view;
        view.Init();
        view.OnRegister();
        return view;
    }

    public void UnregisterView(View view)
    {
        var viewType = view.GetType();
        if (_views.ContainsKey(viewType))
        {
            view.OnUnregister();
            _views.Remove(viewType);
        }
    }

    public T GetView<T>() where T : View
    {
        var type = typeof(T);
        View view;
        if (_views.ContainsKey(type))
        {
            view = _views[type];
        }
        else
        {
            view = RegisterView(type);
        }
        return view as T;
    }
}
