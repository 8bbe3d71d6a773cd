/*
 * Plain holder for an alert's title, body text, two button labels and two button actions.
 * SetBtnLabels and SetTodoAction return the same instance, so they can be chained, as in new
 * AlertData().SetBtnLabels(a, b).SetTodoAction(onBlue, onRed).
 */
using System;

public class AlertData
{
    public string title
    {
        get;
        set;
    }
    public string content
    {
        get;
        set;
    }
    public string blueLabel
    {
        get;
        set;
    }
    public string redLabel
    {
        get;
        set;
    }
    public Action redCallback
    {
        get;
        set;
    }
    public Action blueCallback
    {
        get;
        set;
    }

    public AlertData() { }
    /// <summary>
    /// Builds and returns a fresh empty instance rather than this object, so values already set on
    /// the caller are not carried over.
    /// </summary>
    public AlertData Initialize()
    {
        AlertData alertData = new AlertData();
        return alertData;
    }

    public void SetTitle(string title, string style)
    {
        this.title = title;
    }

    public AlertData SetBtnLabels(string blueLabel, string redLabel)
    {
        this.blueLabel = blueLabel;
        this.redLabel = redLabel;
        return this;
    }

    /// <summary>
    /// Arguments come blue first and red second, the same order as SetBtnLabels.
    /// </summary>
    public AlertData SetTodoAction(Action blueCallback, Action redCallback)
    {
        this.redCallback = redCallback;
        this.blueCallback = blueCallback;
        return this;
    }
}
