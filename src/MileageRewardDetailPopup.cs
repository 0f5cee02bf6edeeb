/*
 * Shows one reward's icon, title and description, taken either from the mileage reward for a grade
 * or from an EquipSelectData, and then opens the window. The icon is built once from the shared
 * widget prefab and reused by later calls. While enabled, the OK and close buttons each close the
 * window with their own sound. Both handlers are also pushed onto InputController's popup stack
 * and removed again in OnDisable.
 */
using UnityEngine;

public class MileageRewardDetailPopup : WindowGUI
{
    [SerializeField]
    private GameObject iconParent;
    [SerializeField]
    private UILabel itemNameLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton OkButton;

    private RewardIcon rewardIcon;

    protected override void Awake()
    {
        if (OkButton != null)
        {
            OkButton.titleText = StringTableManager.GetString(UIText.OK);
        }
    }

    protected override void OnEnable()
    {
        // Each handler pushed here is removed by the same delegate in OnDisable, so the pushes and
        // removals must stay paired.
        InputController.instance.PushPopup(OnClickOKButton);

        if (closeButton != null)
        {
            UIEventListener.Get(closeButton.gameObject).onClick += OnClickClose;
        }

        if (OkButton != null)
        {
            UIEventListener.Get(OkButton.gameObject).onClick += OnClickOKButton;
        }


        InputController.instance.PushPopup(OnClickClose);
    }

    protected override void OnDisable()
    {
        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnClickOKButton);
        }

        if (closeButton != null)
        {
            UIEventListener.Get(closeButton.gameObject).onClick -= OnClickClose;
        }

        if (OkButton != null)
        {
            UIEventListener.Get(OkButton.gameObject).onClick -= OnClickOKButton;
        }

        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnClickClose);
        }
    }

    /// <summary>
    /// If there is no mileage reward for the grade, UpdateInfo changes nothing. The icon and labels
    /// then keep whatever the last call set, and the window still opens.
    /// </summary>
    public void UpdateDisplay(int grade)
    {
        CreateIcon();
        UpdateInfo(grade);

        OpenWindow();
    }

    public void UpdateDisplay(EquipSelectData equipSelectData)
    {
        CreateIcon();
        rewardIcon.ShowIconAsSelectEquip(equipSelectData.equipListId, 1, false, true);
        rewardIcon.gameObject.SetActive(true);

        itemNameLabel.text = equipSelectData.title;
        descriptionLabel.text = equipSelectData.desc;

        OpenWindow();
    }

    /// <summary>
    /// Creates the icon under iconParent the first time only, because a non-null rewardIcon returns
    /// early. This needs the WidgetGUIPrefabs window from GUIManager, since its rewardIconPrefab is
    /// both cloned and used as the transform template.
    /// </summary>
    private void CreateIcon()
    {
        if (rewardIcon != null)
            return;

        WidgetGUIPrefabs guiPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

        rewardIcon = Instantiate(guiPrefabs.rewardIconPrefab) as RewardIcon;
        UtilFunc.SetTransform(rewardIcon.gameObject, iconParent.transform, guiPrefabs.rewardIconPrefab.transform);
        rewardIcon.transform.localPosition = Vector3.zero;
    }

    private void UpdateInfo(int grade)
    {
        MileageReward mileageReward = MileageRewardManager.instance.GetMileageReward(grade);
        if (mileageReward != null)
        {
            // value01 is read as a number here, so int.Parse throws if it does not hold an
            // integer.
            rewardIcon.ShowIconAsSelectEquip(int.Parse(mileageReward.value01), 1, false, true);
            rewardIcon.gameObject.SetActive(true);

            itemNameLabel.text = mileageReward.rewardTitle;
            descriptionLabel.text = mileageReward.rewardDesc;
        }
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    private void OnClickOKButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();
    }
}
