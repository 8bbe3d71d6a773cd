/*
 * Scene map lifecycle: initialize, update background and road-block images, clean, then unload.
 */
using TinyTeam.UI;

public interface ISceneMap
{
    CustomComponent Initialize();
    void UpdateBackground(string imgName);
    void UpdateRoadBlockImages();
    void CleanBackground();
    void Unload();
}
