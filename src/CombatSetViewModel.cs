/// <summary>
/// 出阵设置界面的VM
/// </summary>
public class CombatSetViewModel:ViewModel{

	public CombatSetViewModel(){
	}

	/// <summary>
	/// 通过战斗场地ID获取场地信息.
	/// </summary>
	/// <returns>The site detail vo.</returns>
	/// <param name="siteId">Site identifier.</param>
	public SiteDetailVO GetSiteDetailVo(int siteId) {
		// A new VO is built from the site id on every call; nothing is cached.
		return SiteDetailVO.Initialize(siteId);
	}
}
