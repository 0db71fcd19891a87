/*
 * On Start, shows the left guide while the round flag E9_BossDie is false and the right guide once
 * it is true.
 */
using UnityEngine;

public class StoryE9Guide2 : BaseBehaviour
{
    [SerializeField] private GameObject guideLeft;
    [SerializeField] private GameObject guideRight;

    private bool IsE9BossDie => RoundStorage.Get("E9_BossDie", false);

    void Start()
    {
        guideLeft.SetActive(!IsE9BossDie);
        guideRight.SetActive(IsE9BossDie);
    }
}
