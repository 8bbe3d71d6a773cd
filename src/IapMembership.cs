/*
 * Membership purchase entry. Its rewards and resource are fetched through DataHelper from
 * rewardCode and resourceCode on every read, and neither result is kept.
 */
using System.Collections.Generic;

public class IapMembership : CModel
{
    public int id { get; set; }
    public int membershipId { get; set; }
    public int sn { get; set; }
    public string name { get; set; }
    public string rewardCode { get; set; }
    public string resourceCode { get; set; }
    public int vipValue { get; set; }
    public string description { get; set; }

    public List<Reward> rewards
    {
        get
        {
            return DataHelper.GetRewards(rewardCode);
        }
    }

    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }
}
