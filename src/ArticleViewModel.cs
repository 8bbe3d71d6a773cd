/*
 * Builds the item catalogue shown to the player. Articles with vision 1 become ArticleVOs grouped
 * by series, and every currency VO is inserted at the front of the first group. GetAllArticleVO
 * must run first, and each call rebuilds both lists.
 */
using System.Collections.Generic;
using System.Linq;

public class ArticleViewModel : ViewModel
{

    public List<ArticleVO> allArticleVO;
    /// <summary>
    /// 货币与物品只展示一级菜单，有货币的放在第一个
    /// </summary>
    public List<List<ArticleVO>> articleGroups;

    public ArticleViewModel()
    {
             
    }

    public void GetAllArticleVO()
    {
        allArticleVO = new List<ArticleVO>();
        List<Article> articles = DataHelper.GetAllArticle();
        foreach (var item in articles)
        {
            if(item.vision == 1)
            {
                ArticleVO vo = ArticleVO.TransformArticle(item);
                allArticleVO.Add(vo);
            }            
        }
        GroupArticleVO();
    }

    private void GroupArticleVO()
    {
        articleGroups = new List<List<ArticleVO>>();
        List<ArticleVO> currencyGroups = GetAllCurrency();
        // GroupBy keeps the groups in the order each series first appears in allArticleVO.
        var groups = allArticleVO.GroupBy(ac => ac.series);
        foreach (IGrouping<int, ArticleVO> acticleVos in groups)
        {
            List<ArticleVO> tmpGroup = acticleVos.ToList();
            articleGroups.Add(tmpGroup);
        }
        // First() throws InvalidOperationException when no article is visible, because then no
        // group exists to receive the currencies.
        articleGroups.First().InsertRange(0, currencyGroups);
    }

    private List<ArticleVO> GetAllCurrency()
    {
        List<ArticleVO> articleVOs = new List<ArticleVO>();
        List<Currency> currencies = DataHelper.GetAllCurrency();
        foreach (var item in currencies)
        {
            ArticleVO vo = ArticleVO.TransformCurrency(item);
            articleVOs.Add(vo);
        }
        return articleVOs;
    }

}
