/*
 * Keeps a client-side copy of the actor's mailbox and changes it through server calls. GetMailBox
 * fills actorMails, and GroupActorMails then builds actorMailGroups from it. OpenMail, DeleteMail,
 * PickAttachment and PickAllAttachments each send a request; on a good response they patch the
 * matching entries in both collections from the server's copy, raise RefreshMailView and notify
 * the actor with "MAIL_STATUS_CHANGE". Every request shows HUDView before sending and removes it
 * first thing in the response handler, whatever the outcome. The reward helpers read the cached
 * mail objects and turn their attachments into MailAwardVO lists.
 */
using GameUtils;
using System;
using LorriraObject;
using UnityEngine;
using System.Collections.Generic;

public class MainMailViewModel : ViewModel
{
	//用于刷新邮件列表的，调用该View的方法即可刷新
	public event Action RefreshMailView;

	/// <summary>
	/// Flat list of the actor's mails as last returned by the server. It is null until GetMailBox
	/// succeeds, and the update methods and GetAllAttachmentAwards read it directly, so GetMailBox
	/// must have succeeded before they are called.
	/// </summary>
	public List<ActorMail> actorMails;
	/// <summary>
	/// After GroupActorMails this always holds two lists: index 0 for mails with status 0 and index
	/// 1 for status 1. Both lists hold the same ActorMail objects as actorMails, and each patch
	/// replaces an entry in both places.
	/// </summary>
	public List<List<ActorMail>> actorMailGroups;

	public override string[] InterestedNotifications()
	{
		// Defers entirely to the base class, so this view model reacts to no notifications of its
		// own.
		return base.InterestedNotifications();
	}

	public override void HandleNotification(Notice notice)
	{
		base.HandleNotification(notice);
	}

	#region 向服务器获取数据

	//调用该方法打开邮件
	public void OpenMainMail()
	{
		// The view is shown only from the success path, so a failed or rejected mailbox request
		// opens nothing.
		GetMailBox(() => {
			Game.ViewManager.ShowView<MainMailView>();
		});
	}

	//获取邮件列表
	public void GetMailBox(Action callBack)
	{
		HUDView.Show();

		GameService.MailBox((response) =>
		{
			HUDView.Remove();
			// Both CheckResponse and response.ok must pass. Otherwise the cached lists stay
			// untouched and the callback is not called.
			if (GameUtil.CheckResponse(response))
			{
				if (response.ok)
				{
					var result = response.message as Result<List<ActorMail>>;
					actorMails = result.result;

					// Grouping must follow the assignment so that actorMailGroups is rebuilt from
					// the new list rather than the previous one.
					GroupActorMails();


                    if (callBack != null)
                    {
                        callBack();
                    }
                }
			}
		});
	}

	//测试方法，用于获取测试数据
	private List<ActorMail> GetTestActorMail()
	{
		// Builds four fixed mails for the current actor with mixed status and attachmentStatus
		// values and no attachments. Two of them share a receiveTime, which exercises the
		// attachmentStatus tie-break in SortActorMails.
		List<ActorMail> mails = new List<ActorMail>();

		ActorMail actorMail = new ActorMail();
		actorMail.id = 1;
		actorMail.actorId = GameData.actor.id;

		actorMail.mail = new Mail();
		actorMail.mail.attachments = null;
		actorMail.mail.id = 855;
		actorMail.mail.subject = "测试邮件1";
		actorMail.mail.sender = new IdName();
		actorMail.mail.sender.id = 2;
		actorMail.mail.sender.name = "GM";
		actorMail.mail.type = 1;
		actorMail.receiveTime = 1525104000000; // 2018/5/1
		actorMail.status = 0;
		actorMail.attachmentStatus = 1;

		mails.Add(actorMail);

		actorMail = new ActorMail();
		actorMail.id = 2;
		actorMail.actorId = GameData.actor.id;

		actorMail.mail = new Mail();
		actorMail.mail.attachments = null;
		actorMail.mail.id = 856;
		actorMail.mail.subject = "测试邮件2";
		actorMail.mail.sender = new IdName();
		actorMail.mail.sender.id = 2;
		actorMail.mail.sender.name = "GM";
		actorMail.mail.type = 1;
		actorMail.receiveTime = 1525107600000;//2018/5/1 01:00
		actorMail.status = 1;
		actorMail.attachmentStatus = 2;

		mails.Add(actorMail);

		actorMail = new ActorMail();
		actorMail.id = 3;
		actorMail.actorId = GameData.actor.id;

		actorMail.mail = new Mail();
		actorMail.mail.attachments = null;
		actorMail.mail.id = 857;
		actorMail.mail.subject = "测试邮件3";
		actorMail.mail.sender = new IdName();
		actorMail.mail.sender.id = 2;
		actorMail.mail.sender.name = "GM";
		actorMail.mail.type = 1;
		actorMail.receiveTime = 1525280400000;//2018/5/2 01:00
		actorMail.status = 0;
		actorMail.attachmentStatus = 1;

		mails.Add(actorMail);

		actorMail = new ActorMail();
		actorMail.id = 4;
		actorMail.actorId = GameData.actor.id;

		actorMail.mail = new Mail();
		actorMail.mail.attachments = null;
		actorMail.mail.id = 858;
		actorMail.mail.subject = "测试邮件4";
		actorMail.mail.sender = new IdName();
		actorMail.mail.sender.id = 2;
		actorMail.mail.sender.name = "GM";
		actorMail.mail.type = 1;
		actorMail.receiveTime = 1525280400000;//2018/5/2 01:00
		actorMail.status = 1;
		actorMail.attachmentStatus = 0;

		mails.Add(actorMail);

		return mails;
	}

	//打开邮件
	public void OpenMail(long mailId, Action<ActorMail> callBack = null)
	{
		// Requires GetMailBox to have filled actorMails and actorMailGroups, because the mail in
		// the response replaces the cached one with the same id.
		HUDView.Show();
		GameService.OpenMail(mailId, (response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				if (response.ok)
				{
					var result = response.message as Result<ActorMail>;
					var newActorMail = result.result;

					// Only the first match is replaced; an id that is not in the cache leaves
					// actorMails unchanged.
					for (int i = 0; i < actorMails.Count; i++)
					{
						if (actorMails[i].id == newActorMail.id)
						{
							actorMails[i] = newActorMail;
							break;
						}
					}

					// The groups are not rebuilt here. If opening changes the mail's status, the
					// entry stays in the group it was in until the next GetMailBox.
					for (int j = 0; j < actorMailGroups.Count; j++)
					{
						for (int i = 0; i < actorMailGroups[j].Count; i++)
						{
							if (actorMailGroups[j][i].id == newActorMail.id)
							{
								actorMailGroups[j][i] = newActorMail;
								break;
							}
						}
					}

					// The view redraws from the patched lists before the caller's callback and the
					// actor-wide notification fire.
					if (RefreshMailView != null)
					{
						RefreshMailView();
					}
                    if (callBack != null)
                        callBack(newActorMail);
                    GameData.actor.Notify("MAIL_STATUS_CHANGE");
                }
			}
		});
	}

	//测试方法，用于获取测试数据
	private ActorMail SetActorMailTestData(ActorMail actorMail)
	{
		// Fills content and attachments on the given object in place and returns that same object.
		actorMail.mail.content = "您所在的公会中， Player12061 购买或续订了宝石月卡！因此，所有公会成员都能免费获得 100 公会点！";

		actorMail.mail.attachments = SetAttachmentArticleDataTest(actorMail.id);
		return actorMail;
	}

	private List<MailAttachment> SetAttachmentArticleDataTest(long mailId){
		// Creates nine attachments tagged with the given mail id, covering targetType 4, 1 and 3,
		// which GetMailAttachmentMailAwardVOS sorts into its two lists.
		List<MailAttachment> attachments = new List<MailAttachment>();

		MailAttachment mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 4;
		mailAttachment.targetId = 21;
		mailAttachment.amount = 1000;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 1;
		mailAttachment.targetId = 41;
		mailAttachment.amount = 50;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 1;
		mailAttachment.targetId = 42;
		mailAttachment.amount = 80;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 1;
		mailAttachment.targetId = 45;
		mailAttachment.amount = 180;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 3;
		mailAttachment.targetId = 1401;
		mailAttachment.amount = 1;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 3;
		mailAttachment.targetId = 1501;
		mailAttachment.amount = 1;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 3;
		mailAttachment.targetId = 1601;
		mailAttachment.amount = 1;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 3;
		mailAttachment.targetId = 1801;
		mailAttachment.amount = 1;

		attachments.Add(mailAttachment);

		mailAttachment = new MailAttachment();

		mailAttachment.mailId = mailId;
		mailAttachment.targetType = 3;
		mailAttachment.targetId = 2101;
		mailAttachment.amount = 1;

		attachments.Add(mailAttachment);


		return attachments;
	}

	//删除邮件
	public void DeleteMail(long mailId, Action callBack)
	{
		HUDView.Show();

		// The deleted entry is removed from both actorMails and actorMailGroups.
		GameService.DeleteMail(mailId, (response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				if (response.ok)
				{
					// The mail returned by the server is used only for its id, to locate the entry
					// to drop.
					var result = response.message as Result<ActorMail>;
					var newActorMail = result.result;

					for (int i = 0; i < actorMails.Count; i++)
					{
						if (actorMails[i].id == newActorMail.id)
						{
							// The loop stops after the first match, so at most one entry leaves
							// actorMails.
							actorMails.Remove(actorMails[i]);
							break;
						}
					}

					for (int j = 0; j < actorMailGroups.Count; j++)
					{
						// RemoveAll drops every matching entry in each group, unlike the single
						// removal from actorMails above.
						actorMailGroups[j].RemoveAll(m => m.id == newActorMail.id);
					}

					if (RefreshMailView != null)
					{
						RefreshMailView();
					}
					// The caller's callback runs after the view refresh and before the actor
					// notification.
					Utils.SafeInvoke(callBack);
					GameData.actor.Notify("MAIL_STATUS_CHANGE");
				}
			}
		});
	}

	//获取邮件奖励
	public void PickAttachment(long mailId, Action<ActorMail> callBack)
	{
		HUDView.Show();
		GameService.PickAttachment(mailId, (response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				if (response.ok)
				{
					var result = response.message as Result<ActorMail>;
					var newActorMail = result.result;

					// Same replace-by-id patch as OpenMail; the groups keep their current layout.
					for (int i = 0; i < actorMails.Count; i++)
					{
						if (actorMails[i].id == newActorMail.id)
						{
							actorMails[i] = newActorMail;
							break;
						}
					}

					for (int j = 0; j < actorMailGroups.Count; j++)
					{
						for (int i = 0; i < actorMailGroups[j].Count; i++)
						{
							if (actorMailGroups[j][i].id == newActorMail.id)
							{
								actorMailGroups[j][i] = newActorMail;
								break;
							}
						}
					}
                    // Here the caller's callback runs before RefreshMailView, the reverse of the
                    // order in OpenMail.
                    if (callBack != null)
					    callBack(newActorMail);
					if (RefreshMailView != null)
					{
						RefreshMailView();
					}
					GameData.actor.Notify("MAIL_STATUS_CHANGE");
				}
			}
		});
	}


	//一键领取邮件奖励
	public void PickAllAttachments(Action callBack)
	{
		HUDView.Show();

		GameService.PickAllAttachments((response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				if (response.ok)
				{
					var result = response.message as Result<List<ActorMail>>;
					// The patch covers only the ids in this returned list; cached mails whose ids
					// are absent keep their old state.
					var newActorMails = result.result;

					for (int j = 0; j < newActorMails.Count; j++)
					{
						var newActorMail = newActorMails[j];

						for (int i = 0; i < actorMails.Count; i++)
						{
							if (actorMails[i].id == newActorMail.id)
							{
								actorMails[i] = newActorMail;
								break;
							}
						}
					}

					// Each group is scanned once per returned mail, so the cost grows as groups ×
					// returned mails × group size.
					for(int k = 0; k < actorMailGroups.Count; k++){
						for (int j = 0; j < newActorMails.Count; j++)
						{
							var newActorMail = newActorMails[j];

							for (int i = 0; i < actorMailGroups[k].Count; i++)
							{
								if (actorMailGroups[k][i].id == newActorMail.id)
								{
									actorMailGroups[k][i] = newActorMail;
									break;
								}
							}
						}
					}

					Utils.SafeInvoke(callBack);
					if (RefreshMailView != null)
					{
						RefreshMailView();
					}
					GameData.actor.Notify("MAIL_STATUS_CHANGE");
				}
			}
		});
	}

	public void GroupActorMails()
	{
		// Builds a fresh outer list and swaps it in at the end, so a holder of the old
		// actorMailGroups keeps the old lists.
		List<List<ActorMail>> mailGroup = new List<List<ActorMail>>();
		List<ActorMail> group1 = new List<ActorMail>();
		List<ActorMail> group2 = new List<ActorMail>();

		// Mails whose status is neither 0 nor 1 stay in actorMails but appear in no group.
		for (int i = 0; i < actorMails.Count; i++)
		{
			if (actorMails[i].status == 0)
			{
				group1.Add(actorMails[i]);
			}
			else if (actorMails[i].status == 1)
			{
				group2.Add(actorMails[i]);
			}
		}

        SortActorMails(group1);
        SortActorMails(group2);

		// The order of these two calls fixes the meaning of the indices: 0 is status 0 and 1 is
		// status 1, even when a group is empty.
		mailGroup.Add(group1);
		mailGroup.Add(group2);

		actorMailGroups = mailGroup;
	}

	private void SortActorMails(List<ActorMail> actorMails)
	{
		// Sorts the given list in place, newest receiveTime first: when times differ the
		// comparison is reversed. Equal times fall back to ascending attachmentStatus. For
		// example, times 100 and 200 sort as 200, 100, and two mails at one time with
		// attachmentStatus 1 and 0 sort as 0, 1.
		actorMails.Sort((a, b) => {
			var res = a.receiveTime.CompareTo(b.receiveTime);
			if (res != 0)
			{
				return b.receiveTime.CompareTo(a.receiveTime);
			}
			else {
				return a.attachmentStatus.CompareTo(b.attachmentStatus);
			}
		});
	}

	#endregion
	//得到邮件的奖励
	public List<List<MailAwardVO>> GetMailAttachmentMailAwardVOS(ActorMail actorMail){
		// Returns an empty outer list when the mail has no attachments. Otherwise it returns
		// exactly two lists: index 0 for targetType 1 or 4 and index 1 for targetType 3; any other
		// type is dropped.
		List<List<MailAwardVO>> result = new List<List<MailAwardVO>>();

		List<MailAwardVO> mailCurrencyAwards = new List<MailAwardVO>();
		List<MailAwardVO> mailPropAwards = new List<MailAwardVO>();

		if(actorMail.mail.attachments != null){
			foreach(var a in actorMail.mail.attachments){
				var mailAward = MailAwardVO.Initialize(a);

				if(a.targetType == 1 || a.targetType == 4){
					mailCurrencyAwards.Add(mailAward);
				}else if(a.targetType == 3){
					mailPropAwards.Add(mailAward);
				}
			}

			// Each list is ordered by ascending MailAwardVO id, whatever order the attachments
			// arrived in.
			mailCurrencyAwards.Sort((a, b) => a.id.CompareTo(b.id));
			mailPropAwards.Sort((a, b) => a.id.CompareTo(b.id));

			result.Add(mailCurrencyAwards);
			result.Add(mailPropAwards);
		}

		return result;
	}

	#region 一键领取奖励
	public List<MailAwardVO> GetAllAttachmentAwards(){
		// Reads the cached actorMails, not the groups, so the result reflects the last fetch or
		// patch. The same item from two mails yields two entries rather than one summed entry.
		List<MailAwardVO> awards = new List<MailAwardVO>();

		for (int i = 0; i < actorMails.Count; i++)
		{
			var actorMail = actorMails[i];

			// A mail with attachmentStatus 1 but null attachments contributes nothing.
			if (actorMail.attachmentStatus == 1 && actorMail.mail.attachments != null)
			{
				foreach (var a in actorMail.mail.attachments){
					var mailAward = MailAwardVO.Initialize(a);
					awards.Add(mailAward);
				}
			}
		}
		return awards;
	}
	#endregion
}
