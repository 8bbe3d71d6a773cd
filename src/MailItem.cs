/*
 * Renders one row of a scrolling mail list: subject, receive date, background by read state and
 * icon by attachment state. InitComponent is not an override here, so the owner must call it
 * before UpdateMailItem, which then stores the ActorMail. Tapping a row asks the mail view model
 * to open that mail and shows MailDetailView with the mail passed back by that request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItem : TableViewCell
{
    public UIComponents uiComponents;
    public UIText titleText;
    public UIText acceptTimeText;
    private Image _iconImage;
    private Image _background;
    public ActorMail actorMail;

    public void InitComponent()
    {
        uiComponents = gameObject.GetComponent<UIComponents>();
        titleText = uiComponents.texts[0] as UIText;
        acceptTimeText = uiComponents.texts[1] as UIText;
        _background = uiComponents.images[0];
        _iconImage = uiComponents.images[1];
        // Uses the scroll-rect version of the event trigger so the row can take taps inside the
        // scroll view.
        UIEventTriggerInScrollRect.Get(this).onClick = OnClickMailItem;
    }

    /// <summary>
    /// Reads actorMail.mail.subject without a null check, so actorMail must not be null here.
    /// </summary>
    public void UpdateMailItem(ActorMail actorMail)
    {
        this.actorMail = actorMail;
        titleText.text = this.actorMail.mail.subject;
        acceptTimeText.text = TimeUtil.Format(actorMail.receiveTime, "yyyy-MM-dd");
        SetMailItemStatus();
    }

    public void SetMailItemStatus()
    {
        if (actorMail == null)
        {
            return;
        }
        SetMailIconImage();
        // Only the READ and UNREAD states set a background; any other status leaves the previous
        // sprite, which matters when cells are reused.
        switch (actorMail.status)
        {
            case (int)MailConstant.MailStatus.READ:
                UIUtils.SetSprite(_background, "bg_mail_1");
                break;
            case (int)MailConstant.MailStatus.UNREAD:
                UIUtils.SetSprite(_background, "bg_mail_2");
                break;
        }
    }

    /// <summary>
    /// Attachment state takes priority over read state; only a mail with no attachment shows the
    /// read or unread envelope icon.
    /// </summary>
    private void SetMailIconImage()
    {
        if (actorMail.attachmentStatus == (int)MailConstant.AttachmentStatus.ATTACHMENT)
        {
            UIUtils.SetSprite(_iconImage, "mail_gift_2");
        }
        else if (actorMail.attachmentStatus == (int)MailConstant.AttachmentStatus.RECEIVED)
        {
            UIUtils.SetSprite(_iconImage, "mail_gift_1");
        }
        else if (actorMail.attachmentStatus == (int)MailConstant.AttachmentStatus.NONE)
        {
            if (actorMail.status == (int)MailConstant.MailStatus.READ)
            {
                UIUtils.SetSprite(_iconImage, "mail_2");
            }
            else if (actorMail.status == (int)MailConstant.MailStatus.UNREAD)
            {
                UIUtils.SetSprite(_iconImage, "mail_1");
            }
        }
    }

    private void OnClickMailItem(GameObject go)
    {
        if (actorMail != null)
        {
            // The detail view is shown with the ActorMail returned through the callback, not with
            // this row's stored field.
            Game.ViewModelManager.mainMailViewModel.OpenMail(actorMail.mail.id, (actorMail) =>
            {
                Game.ViewManager.ShowView<MailDetailView>(actorMail, false, true);
            });
        }
    }
}
