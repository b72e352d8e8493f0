/*
 * Debug panel that asks the GameInstanceManager singleton for a model by the typed entity id, then
 * lets you play a Spine animation on it, move it to a typed position, and hand it back to the
 * manager. The text fields are redrawn every OnGUI call and their values kept in fields. The
 * animation and position buttons act only after a model has been loaded.
 */
using UnityEngine;
using SelbeRix;

public class SpineTool : MonoBehaviour
{
    /// <summary>
    /// Raw text kept between frames; it is parsed only when the position button is pressed.
    /// </summary>
    private string m_pos_x = string.Empty;
    private string m_pos_y = string.Empty;
    private string m_pos_z = string.Empty;

    /// <summary>
    /// Null until LoadModle runs; set back to null after deletion.
    /// </summary>
    private GameInstance _gameInstance;
    private string m_entity_id = "blue";
    private string m_anima_name = "disappear";

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("EntityID: ");
        m_entity_id = GUILayout.TextField(m_entity_id, GUILayout.Width(100),GUILayout.Height(20));
        GUILayout.EndHorizontal();

        GUILayout.Space(30);
        //创建
        if (GUILayout.Button("加载...", GUILayout.Width(150), GUILayout.Height(30)))
        {
            LoadModle();
        }
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        GUILayout.Label("AnimatorName: ");
        this.m_anima_name = GUILayout.TextField(this.m_anima_name, GUILayout.Width(100), GUILayout.Height(20));
        // The null check comes after the button call, so the button is still drawn when no model
        // is loaded.
        if (GUILayout.Button("播动画", GUILayout.Width(100), GUILayout.Height(30)) && this._gameInstance != null)
        {
            // Passing true also searches inactive children.
            Spine.Unity.SkeletonAnimation SkeletonAnim = this._gameInstance.GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true);
            if (SkeletonAnim != null)
            {
                // Track 0 with loop false plays the animation once, replacing whatever runs on
                // that track.
                SkeletonAnim.AnimationState.SetAnimation(0, this.m_anima_name, false);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Pos: ");
        this.m_pos_x = GUILayout.TextField(this.m_pos_x, GUILayout.Width(30), GUILayout.Height(20));

        this.m_pos_y = GUILayout.TextField(this.m_pos_y, GUILayout.Width(30), GUILayout.Height(20));

        this.m_pos_z = GUILayout.TextField(this.m_pos_z, GUILayout.Width(30), GUILayout.Height(20));
        if (GUILayout.Button("设置位置", GUILayout.Width(100), GUILayout.Height(30)) && this._gameInstance != null)
        {
            float _x, _y, _z;
            // All three fields must parse or nothing moves; for example "1", "2", "" leaves the
            // model in place.
            if (float.TryParse(this.m_pos_x, out _x) && float.TryParse(this.m_pos_y, out _y) && float.TryParse(this.m_pos_z, out _z))
            {
                Vector3 _position = new Vector3(_x, _y, _z);
                this._gameInstance.SetPostion(_position);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("删除当前模型", GUILayout.Width(100), GUILayout.Height(30)))
        {
            // Passes the instance to the manager's cache with flag true, then drops the reference,
            // so the other actions do nothing until a reload.
            SelbeRix.Common.MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(_gameInstance, true);
            _gameInstance = null;
        }
        GUILayout.EndHorizontal();
    }
    void LoadModle()
    {
        // Each press overwrites the stored reference with the manager's result for this id, type
        // Color and 0.
        _gameInstance = SelbeRix.Common.MonoBehaviourSingleton<GameInstanceManager>.GetInstance().GetGameInstance(m_entity_id, GameInstance.EType.Color, 0, null, true);
    }
}
