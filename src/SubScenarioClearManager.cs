using System.Collections.Generic;

/// <summary>
/// The side stories (sub scenarios) the player has read, by scene code (ss_code), and the side
/// stories whose reward was taken, by subsceneId. The server's list comes at login; reads and
/// rewards are added as their replies arrive.
/// </summary>
public class SubScenarioClearManager
{
    public static SubScenarioClearManager instance = new SubScenarioClearManager();

    public List<int> readStoryCodes = new List<int>();
    public List<int> rewardedSubScenes = new List<int>();

    /// <summary>
    /// Takes one entry of the server's read list, when the scene table knows its code: the scene
    /// is read, and its side story rewarded when recv_reward says so. Unknown codes are left out.
    /// </summary>
    public void VerifyStoryListData(ReadSubStoryInfo info)
    {
        if (info == null)
            return;

        SubSceneData subScene = SubSceneDataManager.GetData(info.ss_code);
        if (subScene == null)
            return;

        AddUnique(readStoryCodes, info.ss_code);
        if (info.recv_reward)
            AddUnique(rewardedSubScenes, subScene.subsceneId);
    }

    /// <summary>
    /// The server took the read of a scene.
    /// </summary>
    public void ReadStoryResponse(int ssCode)
    {
        AddUnique(readStoryCodes, ssCode);
    }

    /// <summary>
    /// The reward of a side story was taken.
    /// </summary>
    public void SubScenarioRewardGet(int subsceneId)
    {
        AddUnique(rewardedSubScenes, subsceneId);
    }

    private static void AddUnique(List<int> list, int value)
    {
        if (list.Contains(value) == false)
            list.Add(value);
    }
}
