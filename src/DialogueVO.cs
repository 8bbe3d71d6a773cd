/*
 * Builds display data for in-game dialogue. Each DialogueVO holds one speaker's name, portrait,
 * emotion key, position and line. A SiteDialoguesVO groups the lines for one site and dialogue
 * type, together with the site's scene animation. SiteDialoguesVO.Initialize fetches a site's
 * dialogues through DataHelper, keeps those for the requested round, and converts each one,
 * resolving the speaker first as a hero and then as an enemy. SetGuideDialoguesVO builds a
 * one-line set for a single speaker. Both factories read siteMap from the site DataHelper.GetSite
 * returns, so siteId must name a site it can find.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyTeam.UI;

public class DialogueVO
{
    public DialogueVO()
    {
    }

    public string name
    {
        get;
        set;
    }

    public string dialogue
    {
        get;
        set;
    }

    public string portrait
    {
        get;
        set;
    }

    public string emotionName
    {
        get;
        set;
    }

    public Vector2 pos
    {
        get;
        set;
    }

    /// <summary>
    /// With a speaker, copies its name and portrait. emotionName is set only when DataHelper has an
    /// emotion for that figure and type, and it is built as figure id, underscore, mood word; for
    /// example, id 12 with type 2 gives "12_cry".
    /// </summary>
    public static DialogueVO Initialize(Figure figureVO, int emotionType, string dialogue)
    {
        DialogueVO vo = new DialogueVO();
        if (figureVO != null)
        {
            vo.name = figureVO.name;
            vo.portrait = figureVO.resource.image;
            Emotion emotion = DataHelper.GetEmotion(figureVO.id, emotionType);
            if (emotion != null)
            {
                string emotionName = string.Empty;
                // Types 1 to 5 map to mood words. Any other type that still has an emotion record
                // leaves the word empty, so the key ends in a bare underscore, as in "12_".
                switch (emotionType)
                {
                    case 1:
                        emotionName = "smile";
                        break;
                    case 2:
                        emotionName = "cry";
                        break;
                    case 3:
                        emotionName = "angry";
                        break;
                    case 4:
                        emotionName = "solemn";
                        break;
                    case 5:
                        emotionName = "doubt";
                        break;
                }
                vo.emotionName = figureVO.id + "_" + emotionName;
                vo.pos = emotion.pos;
            }
            else {
                // pos comes only from the emotion record, so without one it stays at Vector2's
                // default of zero.
                vo.emotionName = string.Empty;
            }
        }
        else {
            // With no speaker, name and portrait become empty strings, while emotionName stays
            // null and pos stays zero.
            vo.name = string.Empty;
            vo.portrait = string.Empty;
        }
        vo.dialogue = dialogue;
        return vo;
    }
}

public class SiteDialoguesVO
{
    public SiteDialoguesVO()
    {

    }

    public List<DialogueVO> dialogueVos
    {
        get;
        set;
    }

    public int type
    {
        get;
        set;
    }

    public string scene
    {
        get;
        set;
    }

    /// <summary>
    /// Returns null when the site has no dialogues of this type, or none for the requested round;
    /// round defaults to 1.
    /// </summary>
    public static SiteDialoguesVO Initialize(int siteId, int type, int round = 1)
    {
        Site site = DataHelper.GetSite(siteId);
        List<SiteDialogue> copyList = DataHelper.GetDialogues(siteId, type);
        List<SiteDialogue> dialogues = new List<SiteDialogue>();
        if (copyList == null || copyList.Count <= 0)
        {
            return null;
        }

        for (int i = 0; i < copyList.Count; i++)
        {
            // Only exact round matches are kept, in the order DataHelper returned them.
            if (copyList[i].round == round)
            {
                dialogues.Add(copyList[i]);
            }
        }

        if (Utils.IsEmpty<SiteDialogue>(dialogues))
        {
            return null;
        }

        SiteDialoguesVO sdVo = new SiteDialoguesVO();
        sdVo.type = type;
        sdVo.scene = site.siteMap.resource.animation;
        sdVo.dialogueVos = new List<DialogueVO>();
        dialogues.ForEach(delegate (SiteDialogue dialogue)
        {
            // A speaker id is looked up among heroes first, then enemies; if neither matches, the
            // line gets an empty name and portrait.
            Figure figure = DataHelper.GetHero(dialogue.heroId);
            if (figure == null)
            {
                figure = DataHelper.GetEnemy(dialogue.heroId);
            }
            DialogueVO vo = null;
            // Passing null when no figure was found sends Initialize down its blank-speaker path.
            vo = (figure == null) ? DialogueVO.Initialize(null, dialogue.emotionType, dialogue.content) : DialogueVO.Initialize(figure, dialogue.emotionType, dialogue.content);
            sdVo.dialogueVos.Add(vo);
        });

        return sdVo;
    }

    public static SiteDialoguesVO SetGuideDialoguesVO(int siteId, int heroId, string content)
    {
        Site site = DataHelper.GetSite(siteId);
        SiteDialoguesVO sdVo = new SiteDialoguesVO();
        // Guide dialogues always use type 2 and emotion type 0, which maps to no mood word, so a
        // found emotion yields a key like "12_".
        sdVo.type = 2;
        sdVo.scene = site.siteMap.resource.animation;
        sdVo.dialogueVos = new List<DialogueVO>();
        Figure figure = DataHelper.GetHero(heroId);
        if (figure == null)
        {
            figure = DataHelper.GetEnemy(heroId);
        }
        DialogueVO vo = null;
        vo = (figure == null) ? DialogueVO.Initialize(null, 0, content) : DialogueVO.Initialize(figure, 0, content);
        sdVo.dialogueVos.Add(vo);
        return sdVo;
    }
}
