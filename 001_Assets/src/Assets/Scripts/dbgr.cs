/*
 * Holds a static instance and an FPS flag that Awake clears; its Update does nothing.
 */
using UnityEngine;


public class dbgr : MonoBehaviour {
    public static dbgr w;
    public bool is_make_fps_down;

    public float v_;
    public float v_dt;
    public Vector2 v_rrp;
    public Vector2 v_rrv;

    private void Awake() {
        w = this;
        is_make_fps_down = false;
    }

    private void Update() {
    }
}
