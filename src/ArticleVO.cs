/// <summary>
/// Builds the display record for an item or a currency from its game data, pairing name,
/// description and icon with the amount the player holds. The object overloads use the resource's
/// second icon, while the id overloads look the entry up and replace the icon with the first one.
/// Item amounts fall back to 0 when the player holds none, and currency amounts are read from the
/// player's money and narrowed to int.
/// </summary>
public class ArticleVO
{
    public string icon;
    public int amount;
    public string name;
    public string descriaption;
    public int series;

    public static ArticleVO TransformArticle(Article article)
    {
        ArticleVO articleVO = new ArticleVO();
        articleVO.icon = article.resource.icon2;
        articleVO.name = article.name;
        articleVO.descriaption = article.description;
        ActorArticle actorArticle = GameData.actor.GetActorArticle(article.id);
        articleVO.series = article.series;
        if (actorArticle != null)
        {
            articleVO.amount = actorArticle.amount;
        }
        else
        {
            articleVO.amount = 0;
        }
        return articleVO;
    }

    public static ArticleVO TransformArticle(int id)
    {
        Article article = DataHelper.GetArticle(id);
        ArticleVO articleVO = ArticleVO.TransformArticle(article);
        articleVO.icon = article.resource.icon1;
        return articleVO;
    }

    public static ArticleVO TransformCurrency(int id)
    {
        Currency currency = DataHelper.GetCurrency(id);
        ArticleVO articleVO = ArticleVO.TransformCurrency(currency);
        articleVO.icon = currency.resource.icon1;
        return articleVO;
    }

    public static ArticleVO TransformCurrency(Currency currency)
    {
        ArticleVO articleVO = new ArticleVO();
        articleVO.icon = currency.resource.icon2;
        articleVO.name = currency.name;
        articleVO.descriaption = currency.description;
        articleVO.amount = (int)GameData.actor.GetMoney(currency.id);
        return articleVO;
    }
}
