/*
 * Reads enemy data and the actor's type 4 chapters for the training tower, and passes
 * CHAPTER_CHANGED notices on through TrainingTowerChapterChanged. Each call to FilterAllEnemy
 * rebuilds heroEnemy and peggyEnemy from all enemies, sorted by role type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrainingTowerViewModel : ViewModel
{
    public event Action TrainingTowerChapterChanged;

    public Dictionary<int, Enemy> allEnemy;

    public List<Enemy> heroEnemy;
    public List<Enemy> peggyEnemy;

    public TrainingTowerViewModel() {}

	/// <summary>
	/// Enemies whose role type is neither hero nor mini are left out of both lists. Each list
	/// follows the enumeration order of allEnemy.
	/// </summary>
	public void FilterAllEnemy()
	{
		allEnemy = DataHelper.GetEnemies();
		heroEnemy = new List<Enemy>();
		foreach (KeyValuePair<int, Enemy> item in allEnemy)
		{
			if (item.Value.roleType == CombatConstant.COMBAT_ROLE_TYPE_HERO)
			{
				heroEnemy.Add(item.Value);
			}
		}
		peggyEnemy = new List<Enemy>();
		foreach (KeyValuePair<int, Enemy> item2 in allEnemy)
		{
			if (item2.Value.roleType == CombatConstant.COMBAT_ROLE_TYPE_MINI)
			{
				peggyEnemy.Add(item2.Value);
			}
		}
	}

    public List<ChapterVO> GetTrainingTowerChapterDatas()
    {
        IntJsonMap<IntJsonMap<ActorChapter>> datas = GameData.actor.chapters;
        IntJsonMap<ActorChapter> chapters = datas[4];
        // Each ActorChapter is converted into a ChapterVO without the Update call that
        // StoryViewModel applies.
        List<ChapterVO> vos = Utils.Map<int, ActorChapter, ChapterVO>(chapters, (ActorChapter ac)=>
        {
            ChapterVO vo = ChapterVO.TransformActorChapter(ac);
            return vo;
        });
        return vos;
    }

    public override string[] InterestedNotifications()
    {
        // Returns only this name and does not include the base class's names.
        return new string[] { "CHAPTER_CHANGED"};
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
        string name1 = notice.Name;
        if ((name1  != null) && (name1 == "CHAPTER_CHANGED"))
        {
            if (this.TrainingTowerChapterChanged != null)
            {
                this.TrainingTowerChapterChanged();
            }
        }
    }
}
