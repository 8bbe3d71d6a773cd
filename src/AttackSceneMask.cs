/*
 * Runs once on Start and writes this mask's rectangle bounds into the shared materials of all
 * child particle systems, as the shader properties _MinX, _MinY, _MaxX and _MaxY. It places the
 * rectangle in FrontUICanvas local space and adjusts the values for screens that are narrower than
 * the 960x640 design ratio.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AttackSceneMask : Mask
{
    protected override void Start()
    {
        base.Start();

        int screenSizeX = Screen.width;
        int screenSizeY = Screen.height;

        int designWidth = 960;
        int designHeight = 640;

        float designRadio = (float)designWidth / (float)designHeight;
        float screenRadio = (float)screenSizeX / (float)screenSizeY;

        float scale = 1;
        if (designRadio > screenRadio)
        {
            // Worked example: 960/640 = 1.5. A 1280x720 screen has ratio 1.778, so scale stays 1.
            // A 1024x768 screen has ratio 1.333, so scale = 1.5 / 1.333 = 1.125.
            scale = designRadio / screenRadio;
        }


        Canvas canvas = GameObject.Find("FrontUICanvas").GetComponent<Canvas>();
        Vector2 localPos;
        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, transform.position, canvas.worldCamera, out localPos);
        // If the point can't be mapped onto the canvas, no material is touched.
        if (result)
        {
            var ps = transform.GetComponentsInChildren<ParticleSystem>();
            RectTransform rt = transform as RectTransform;
            float minX, minY, maxX, maxY;

            // Adding the rect's pivot-relative x/y to the mapped position gives the lower-left
            // corner in canvas space.
            minX = rt.rect.x + localPos.x;
            minY = rt.rect.y + localPos.y;

            maxX = minX + rt.rect.width;
            maxY = minY + rt.rect.height;
            foreach (var item in ps)
            {
                Renderer render = item.GetComponent<Renderer>();
                // Writes to sharedMaterial, so every renderer that shares the material gets these
                // bounds.
                render.sharedMaterial.SetFloat("_MinX", minX / 100 / scale);
                render.sharedMaterial.SetFloat("_MinY", minY / 100 / scale);
                render.sharedMaterial.SetFloat("_MaxX", maxX / 100 / scale);
                render.sharedMaterial.SetFloat("_MaxY", maxY / 100 / scale);
            }
        }
    }
}
