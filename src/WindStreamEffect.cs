/*
 * Feeds a wind-stream shader on this object's renderer, pushing every inspector field and a
 * private clock into its material each frame unless the game is paused. Awake sets the sorting
 * order, and Start takes the material and a random seed that Update relies on.
 */
using UnityEngine;

public class WindStreamEffect : MonoBehaviour {
	public int sortingOrder = 0;
	public Vector2 vel;
	public float strength;
	public Color tintColor;
	public float factor1;
	public float factor2;
	public float extend;
	public float gradient;

	/// <summary>
	/// Advances only while unpaused, so the shader animation freezes during a pause.
	/// </summary>
	float time = 0f;   

	Material mat;
    Renderer renderner;
	SpriteRenderer sprite;

    void Awake () {
        renderner = GetComponent<Renderer>();
        renderner.sortingOrder = sortingOrder;
	}

	void Start () {
		mat = renderner.material;
		mat.SetFloat ("_Seed", UnityEngine.Random.Range (0f, 50f));
	}

	void Update () {
		if(CIS.SingletonMonoBehaviourClass<GameLogicMgr>.instance.IsPause()) {
			return;
		}

		time += Time.deltaTime;

		mat.SetVector ("_Speed", new Vector4 (vel.x, vel.y, 0, 0));
		mat.SetFloat ("_Strength", strength);
		mat.SetColor ("_TintColor", tintColor);
		mat.SetFloat ("_Distortion1", factor1);
		mat.SetFloat ("_Distortion2", factor2);
		mat.SetFloat ("_Gradient", gradient);
		mat.SetFloat ("_Extend", extend);

		// Packs the clock at four rates; for example, time 10 gives (0.5, 10, 20, 30).
		mat.SetVector ("_MyTime", new Vector4 (time / 20f, time, time * 2f, time * 3f));

        // Reapplied each frame so runtime changes to sortingOrder take effect.
        renderner.sortingOrder = sortingOrder;
	}

}
