/*
 * Popup that renames either the player's nickname or a guild name, gated by a confirmation
 * checkbox and a cash cost check. Awake fills the fixed texts and hooks the button and input
 * handlers once. OnEnable resets the checkbox, both OK buttons and the input each time the popup
 * appears, and registers the back action and the purchase-complete handler; OnDisable removes
 * them. UpdateNameChangeMode picks which button group and titles show. The OK handlers validate
 * the name, check its price and send the request; the window closes on purchase completion,
 * cancel, a background tap, or a refused cost check.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopNickNamePopup : WindowGUI
{
        [SerializeField]
        UILabel uiTitle;
        [SerializeField]
        UILabel uiDesc;
        [SerializeField]
        UILabel uiNicknameTitle;
        [SerializeField]
        UILabel uiWarning;

        [SerializeField]
        SpriteOnOff uiCheckBox;

        [SerializeField]
        SpriteOnOff uiOKButton;

        [SerializeField]
        UIButton uiCancelButton;

        [SerializeField]
        UIInput uiInput;

        [SerializeField]
        UISprite uiBackground;

        /// <summary>
        /// Set while the length-limit alarm is up so repeated submits don't stack alarms;
        /// CloseAlarm and every reset clear it.
        /// </summary>
        bool isBlockEvent = false;

        /// <summary>
        /// Index 0 is shown in nickname mode and index 1 in guild-name mode, so
        /// UpdateNameChangeMode needs both entries.
        /// </summary>
        [SerializeField] GameObject[] ButtonGroups;

        [SerializeField]
        UIButton uiGuildCancelButton;

        [SerializeField]
        SpriteOnOff uiGuildOKButton;

        [SerializeField]
        UILabel uiNameChangeCost;

        protected override void Awake()
        {
            uiTitle.text = StringTableManager.GetString(UIText.ChangeNickNamePopupTitle);
            uiDesc.text = StringTableManager.GetString(UIText.ChangeNickNameDesc);
            uiNicknameTitle.text = StringTableManager.GetString(UIText.LogginNickName);
            uiWarning.text = StringTableManager.GetString(UIText.ChangeNickNameWarning);
            uiOKButton.SetLabel(StringTableManager.GetString(UIText.OK));
            uiCancelButton.titleText = StringTableManager.GetString(UIText.Cancel);

            uiGuildOKButton.SetLabel(StringTableManager.GetGuildText(GuildText.GuildNameChangeConfirm));
            uiGuildCancelButton.titleText = StringTableManager.GetString(UIText.Cancel);
            // The guild rename price comes from the first GuildNameCustomManager entry, so that
            // table must have a row when Awake runs.
            uiNameChangeCost.text = string.Format("{0}", GuildNameCustomManager.instance.data[0].customCost);

            UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;
            UIEventListener.Get(uiCancelButton.gameObject).onClick += OnCancelButtonPressed;
            UIEventListener.Get(uiCheckBox.gameObject).onClick += OnCheckButtonPressed;
            UIEventListener.Get(uiGuildOKButton.gameObject).onClick += OnGuildOKButtonPressed;
            UIEventListener.Get(uiGuildCancelButton.gameObject).onClick += OnGuildCancelButtonPressed;

            // The submit handler is bound by method name, so OnNickNameInput must keep that exact
            // name.
            EventDelegate del = new EventDelegate();
            del.target = this;
            del.methodName = "OnNickNameInput";
            EventDelegate.Add(uiInput.onSubmit, del);
        }

        protected override void OnEnable()
        {
            // Every OK button starts Off, so the player must tick the checkbox again each time the
            // popup opens.
            uiCheckBox.state = ButtonState.Off;
            uiGuildOKButton.state = ButtonState.Off;
            uiOKButton.state = ButtonState.Off;
            uiInput.value = string.Empty;
            isBlockEvent = false;

            // Makes the back action close this popup; OnDisable removes it.
            InputController.instance.PushPopup(OnCancelButtonPressed, false);
            EventGenerator.instance.OnShopBuyComplete += OnShopBuyReadyComplete;
            if (uiBackground != null)
                UIEventListener.Get(uiBackground.gameObject).onClick += OnCancelButtonPressed;
        }

        protected override void OnDisable()
        {
            if (InputController.instance != null)
            {
                InputController.instance.RemoveAtPopupAction(OnCancelButtonPressed);
            }

            if (uiBackground != null)
                UIEventListener.Get(uiBackground.gameObject).onClick -= OnCancelButtonPressed;

            if(EventGenerator.instance != null)
                EventGenerator.instance.OnShopBuyComplete -= OnShopBuyReadyComplete;
        }

        protected override void Start()
        {

        }

        protected override void OnDestroy()
        {
            if (uiOKButton != null)
                UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOKButtonPressed;

            if (uiCancelButton != null)
                UIEventListener.Get(uiCancelButton.gameObject).onClick -= OnCancelButtonPressed;

            if (uiCheckBox != null)
                UIEventListener.Get(uiCheckBox.gameObject).onClick -= OnCheckButtonPressed;

            if (uiGuildOKButton != null)
                UIEventListener.Get(uiGuildOKButton.gameObject).onClick -= OnGuildOKButtonPressed;

            if (uiGuildCancelButton != null)
                UIEventListener.Get(uiGuildCancelButton.gameObject).onClick -= OnGuildCancelButtonPressed;
        }

        /// <summary>
        /// Runs on submit. A name longer than 12 characters is cut to its first 12 and an alarm is
        /// shown; for example, 15 characters gives Remove(12, 3). While the alarm is up, a later
        /// long submit is left uncut and raises no alarm until CloseAlarm runs. Names of 12 or
        /// fewer characters pass unchanged.
        /// </summary>
        void OnNickNameInput()
        {
            if (uiInput.value.Length > 12)
            { 
                if (isBlockEvent)
                    return;

                isBlockEvent = true;
                uiInput.value = uiInput.value.Remove(12, uiInput.value.Length - 12);
                string message = string.Format(StringTableManager.GetString(ClientMessage.MaxNickNameLength), 12);
                AlarmManager.instance.AlarmClientMessage(message, CloseAlarm, false);
                return;
            }
        }

        /// <summary>
        /// Alarm callback; it ignores the result and only re-arms the length check.
        /// </summary>
        void CloseAlarm(MessageBoxResult result)
        {
            isBlockEvent = false;
        }

        /// <summary>
        /// Toggles the checkbox and both OK buttons together, so the OK buttons are On only while
        /// the confirmation is ticked.
        /// </summary>
        void OnCheckButtonPressed(GameObject go)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            if (uiCheckBox.state == ButtonState.Off)
            {
                uiCheckBox.state = ButtonState.On;
                uiOKButton.state = ButtonState.On;
                uiGuildOKButton.state = ButtonState.On;

            }
            else
            {
                uiCheckBox.state = ButtonState.Off;
                uiOKButton.state = ButtonState.Off;
                uiGuildOKButton.state = ButtonState.Off;
            }
        }

        /// <summary>
        /// Plays a cancel sound and stops unless the confirmation is ticked and GameRule accepts
        /// the name.
        /// </summary>
        void OnOKButtonPressed(GameObject go)
        {
            if (uiOKButton.state == ButtonState.Off)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                return;
            }

            if (GameRule.instance.VerifyNickName(uiInput.value, true) == false)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                return;
            }

            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

            // The hex ID is converted for the price lookup, and the same string is sent to the
            // server unchanged. A missing entry or a refused cost check closes the window instead.
            ShopData shopdata = ShopDataManager.GetData(DataFunc.ConvertHexU32("380001"));
            if (shopdata != null && ShopManager.instance.CheckCostAndGuidanceShop(CostType.Cash, shopdata.gamecashPrice, ShopPopupMessage.None))
            {
                NetworkManager.instance.SendChangeNickName("380001", uiInput.value);
            }
            else
            {
                CloseWindow();
            }
            
            // Runs after either branch, so a second press needs the checkbox ticked again.
            uiCheckBox.state = ButtonState.Off;
            uiOKButton.state = ButtonState.Off;
            isBlockEvent = false;
            uiInput.value = string.Empty;
        }

        void OnCancelButtonPressed(GameObject go)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            CloseWindow();
        }

        /// <summary>
        /// Fires for any shop purchase completion while enabled; shopID and buyResult are not read.
        /// The message uses the nickname LordUserManager holds when the event arrives.
        /// </summary>
        void OnShopBuyReadyComplete(int shopID, Result_SHOP_BUY buyResult)
        {
            string beforNickName = LordUserManager.instance.lordUser.nickName;
            string messageStr = string.Format(StringTableManager.GetString(UIText.ChangeNickNameComplete), beforNickName);
            AlarmManager.instance.AlarmClientMessage(messageStr, null, false);

            CloseWindow();
        }

        /// <summary>
        /// The nickname branch rewrites the texts Awake set, so switching back from guild mode
        /// restores them.
        /// </summary>
        public void UpdateNameChangeMode(bool forGuildName)
        {
            if(forGuildName)
            {
                ButtonGroups[0].SetActive(false);
                ButtonGroups[1].SetActive(true);

                uiTitle.text = StringTableManager.GetGuildText(GuildText.GuildChangeName);
                uiDesc.text = StringTableManager.GetGuildText(GuildText.GuildChangeNameDesc);
                uiNicknameTitle.text = StringTableManager.GetGuildText(GuildText.GuildName);
            } else
            {
                ButtonGroups[0].SetActive(true);
                ButtonGroups[1].SetActive(false);

                uiTitle.text = StringTableManager.GetString(UIText.ChangeNickNamePopupTitle);
                uiDesc.text = StringTableManager.GetString(UIText.ChangeNickNameDesc);
                uiNicknameTitle.text = StringTableManager.GetString(UIText.LogginNickName);
            }
        }

        /// <summary>
        /// Same flow as OnOKButtonPressed, but VerifyGuildName checks the name and the first
        /// GuildNameCustom entry sets the price. If that entry is null, nothing is sent, the window
        /// stays open, and the reset below still runs.
        /// </summary>
        void OnGuildOKButtonPressed(GameObject go)
        {
            if (uiGuildOKButton.state == ButtonState.Off)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                return;
            }

            if(GameRule.instance.VerifyGuildName(uiInput.value, true) == false)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                return;
            }

            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            GuildNameCustom info = GuildNameCustomManager.instance.data[0];
            if (info != null)
            {
                if (info != null && ShopManager.instance.CheckCostAndGuidanceShop(CostType.Cash, info.customCost, ShopPopupMessage.None))
                {
                    NetworkManager.instance.SendGetGuildNameChange(uiInput.value);
                }
                else
                {
                    CloseWindow();
                }
            }
            
            uiCheckBox.state = ButtonState.Off;
            uiGuildOKButton.state = ButtonState.Off;
            isBlockEvent = false;
            uiInput.value = string.Empty;
        }

        void OnGuildCancelButtonPressed(GameObject go)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            CloseWindow();
        }

}
