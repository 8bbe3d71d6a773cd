/*
 * Builds the list-entry view of a chain challenge from its static record, passed in directly or
 * looked up by id. A missing resource falls back to a fixed image, and status always starts at 0.
 */
using System;

public class ChainChallengeVO
{
    public string name;

    public String heroImageName;

    public int type;

    public int status;

    public int sn;
    
    public int chainChallengeId;

    public ChainChallengeVO()
    {

    }

    public static ChainChallengeVO TransformChainChallenge(ChainChallenge chain)
    {
        ChainChallengeVO vo = new ChainChallengeVO();

        vo.name = chain.name;
        vo.type = chain.chainType;
        vo.chainChallengeId = chain.id;
        vo.sn = chain.sn;
        vo.type = chain.chainType;

        if (chain.resource != null)
        {
            vo.heroImageName = chain.resource.icon1;
        }
        else
        {
            vo.heroImageName = "chain_HeroYuni1";
        }
        vo.status = 0;
        return vo;
    }

    /// <summary>
    /// 根据id查数据填充到vo中
    /// </summary>
    public static ChainChallengeVO TransformChainChallenge(int chainId)
    {
        // A null result from this lookup would throw inside the overload it is passed to.
        ChainChallenge chain = DataHelper.GetChainChallenge(chainId);
        ChainChallengeVO vo = TransformChainChallenge(chain);

        return vo;
    }
}
