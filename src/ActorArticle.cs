/*
 * An owned article and its amount, plus the change set that Actor.UpdateArticles applies: modified
 * entries and removed ids.
 */
using System.Collections.Generic;


public class ActorArticle 
{
	public int actorId{ get; set; }

	public int articleId{ get; set; }

	public int amount{ get; set; }

	public Article article
	{		
		get
		{
			return DataHelper.GetArticle(articleId);
		}
	}
}

public class ActorArticleChanges 
{
	public IntJsonMap<ActorArticle> modified;

	public List<int> removed;
}
