using UnityEngine;
using UTween;
using Xunit;

// A view opens with its enter action (ViewActions.BaseViewEnterAction) and goes on when it completes.
public class TweenTests
{
    [Fact]
    public void AViewsEnterActionReachesItsEndAndCompletesOnceAfterItsDuration()
    {
        var view = new GameObject("View");
        int completed = 0;
        ViewActions.BaseViewEnterAction().Execute(view, null, () => completed++, null);

        Assert.Equal(Vector3.zero, view.transform.localScale);
        for (int i = 0; i < 6; i++) EngineLoop.Frame(1 / 30f);
        Assert.Equal(0, completed);
        Assert.NotEqual(Vector3.zero, view.transform.localScale);
        Assert.NotEqual(Vector3.one, view.transform.localScale);

        for (int i = 0; i < 30; i++) EngineLoop.Frame(1 / 30f);
        Assert.Equal(1, completed);
        Assert.Equal(Vector3.one, view.transform.localScale);
    }

    // A move along a curve of two points, half a second to each, ends at the last point after a second.
    [Fact]
    public void APathMoveTakesTheSumOfItsPointsDurations()
    {
        var unit = new GameObject("Unit");
        int arrived = 0;
        TweenManager.MoveToByPath(unit.transform, new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) }, new[] { 0.5f, 0.5f }, _ => arrived++);

        for (int i = 0; i < 24; i++) EngineLoop.Frame(1 / 30f);
        Assert.Equal(0, arrived);
        for (int i = 0; i < 12; i++) EngineLoop.Frame(1 / 30f);
        Assert.Equal(1, arrived);
        Assert.Equal(new Vector3(2, 0, 0), unit.transform.position);
    }
}
