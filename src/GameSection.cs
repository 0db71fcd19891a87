using System.Collections.Generic;
using UnityEngine;

namespace mPa
{
    /// <summary>
    /// One part of the level, under GameLogicMgr. It is shown while it is the current section, and
    /// its level items (the ILevelItems under it, and the player) are reset and paused with it.
    /// </summary>
    public class GameSection : MonoBehaviour
    {
        public string sectionName;
        public bool isEnd;
        public Transform respawnPoint;
        public GameSection nextSection;

        private IPlayerController Player
        {
            get { return GameLogicMgr.instance.playerController; }
        }

        private List<ILevelItem> LevelItems()
        {
            List<ILevelItem> items = new List<ILevelItem>();
            foreach (Component item in GetComponentsInChildren(typeof(ILevelItem), true))
            {
                items.Add((ILevelItem)item);
            }
            if (Player is ILevelItem)
            {
                items.Add((ILevelItem)Player);
            }
            return items;
        }

        public void OnSectionEnter(GameSection section)
        {
            gameObject.SetActive(true);
            Player.SetRespawnPoint(respawnPoint.position);
        }

        public void OnSectionLeave(GameSection section)
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Puts the player at this section's respawn point.
        /// </summary>
        public void SetupFirtBlock()
        {
            Player.Transform.position = respawnPoint.position;
        }

        public void OnSectionSkip()
        {
            GameLogicMgr.instance.PushSection(nextSection);
        }

        public void OnSectionPause(bool isPause)
        {
            foreach (ILevelItem item in LevelItems())
            {
                item.OnPause(isPause);
            }
        }

        public void OnSectionReset()
        {
            foreach (ILevelItem item in LevelItems())
            {
                item.OnReset();
            }
        }
    }
}
