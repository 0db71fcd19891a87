/*
 * On Start, shows the right guide while E9_BossDie is false and the left guide once it is true,
 * the reverse of StoryE9Guide2.
 */
using UnityEngine;

public class StoryE9Guide3 : BaseBehaviour
{
    [SerializeField] private GameObject guideLeft;
    [SerializeField] private GameObject guideRight;
    private bool IsE9BossDie => RoundStorage.Get("E9_BossDie", false);

    void Start()
    {
        guideLeft.SetActive(IsE9BossDie);
        guideRight.SetActive(!IsE9BossDie);
    }
}
