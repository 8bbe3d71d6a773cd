/*
 * Builds the combat map view object from a combat's start data. Initialize looks up the site by
 * id, takes the map size from the start data, and takes the image, animation and attacker base
 * points from that site's map. The site property looks the site up again from the stored id on
 * each read.
 */
using System.Collections.Generic;

public class CombatMapVO
{
    public CombatMapVO()
    {

    }

    public int siteId { get; private set; }

    public int width { get; private set; }

    public int height { get; private set; }

    public string mapSource { get; private set; }

    public string battlegroundSource { get; private set; }

    public List<Vector5> attackerBase { get; private set; }

    public static CombatMapVO Initialize(CombatInitMap initMap)
    {
        Site site = DataHelper.GetSite(initMap.siteId);
        SiteMap siteMap = site.siteMap;

        return new CombatMapVO
        {
            siteId = site.id,
            width = initMap.width,
            height = initMap.height,
            mapSource = siteMap.resource.image,
            battlegroundSource = siteMap.resource.animation,
            attackerBase = siteMap.attackerBase.ConvertAll((v) => {
                // Each attacker base point becomes a Vector5 built from its x and y only.
                return new Vector5(v.x, v.y);
            })
        };
    }

    public Site site { get { return DataHelper.GetSite(siteId); } }
}
