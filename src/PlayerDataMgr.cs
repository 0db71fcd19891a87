/*
 * Saves the current game section's name to PlayerPrefs and reads it back under the same key.
 * Instance finds the scene object on first use.
 */
using UnityEngine;
using CIS;

///<summary>
///持久化游戏数据
///</summary>
public class PlayerDataMgr : MonoBehaviour
{
	private static PlayerDataMgr _instance;

	public static PlayerDataMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerDataMgr>();
			}
			return _instance;
		}
	}
	private GameLogicMgr logic;
	/// <summary>
	/// logic is only set in Start, so a call before Start runs dereferences null. A null section
	/// saves nothing.
	/// </summary>
	public void PersistSectionData()
	{
	    var section = logic.currGameSection;
	    if (section == null)
	    {
	        return;
	    }
	    PlayerPrefs.SetString("currSectionName", section.name);
	}

	public string UnPersistSectionData()
	{
		return PlayerPrefs.GetString("currSectionName");
	}

    void Start()
    {
        logic = GameLogicMgr.instance;
    }
}
