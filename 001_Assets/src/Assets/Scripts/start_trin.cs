/*
 * Runs a decorative copy of the body that is launched up from below, flies under physics and is
 * parked off screen at (-555, -555) after it falls past y = -20. It then waits 0.5–1.7 s before
 * the next launch. Each launch uses a random x between -8 and 8, a random depth and a random
 * upward speed. Each frame the body is turned along its velocity, and its trail time is eased
 * toward a value derived from speed.
 */
using UnityEngine;

public class start_trin : MonoBehaviour {
    public jujube_body jbody;
    public Rigidbody rbody;

    public int anm_cnd;
    public float jmp_tm;

    public static start_trin create(Transform _par) {
        GameObject go = new GameObject();
        go.name = "trintakle_start";
        go.transform.parent = _par;
        go.transform.position = new Vector3(-555, -555, 0);        
        start_trin sp = go.AddComponent<start_trin>();
        sp.init();
        return sp;
    }

    public void init() {
        rbody = gameObject.AddComponent<Rigidbody>();
        rbody.isKinematic = true;
        rbody.mass = 1.3f;
        jbody = jujube_body.create(null);
        jbody.transform.parent = transform;
        jbody.transform.localPosition = new Vector3(0, 0, 0);
        jbody.SetLayer(12);
        jbody.c_pose = j_pose.p_free;
        jbody.prigid = rigidbody;
        // The first launch happens 1–3 s after creation.
        jmp_tm = -1 - Random.value*2.0f;
    }

    public void Update() {
        float dt = Time.deltaTime;
        Vector2 vels = new Vector2(0, 0);
        Vector3 pp = transform.position;

        if (rbody.isKinematic) {
            jmp_tm += dt;
            if (jmp_tm > 0) {
                rbody.isKinematic = false;
                bool is_down = Random.value < 0.5f;
                // The launch starts at y = -18 with a depth of -20 or -8, chosen with equal
                // chance.
                transform.position = new Vector3((1 - Random.value * 2) * 8, -18, is_down?-20:-8);

                float xvel = (1 - Random.value * 2) * 4;
                float yvel = 7+Random.value * 17;
                rbody.velocity = new Vector3(xvel, yvel, 0);
                jbody.flightform = (int)(Random.value * 2);
            }
        } else {
            vels = rbody.velocity;
            // Measured from straight up, so a purely upward velocity gives 0 degrees.
            float ang = (Mathf.Atan2(-vels.x, vels.y)*180/Mathf.PI);
            jbody.transform.eulerAngles = new Vector3(0, 0, ang);
            if (pp.y < -20) {
                transform.position = new Vector3(-555, -555, 0);
                jmp_tm = -0.5f - Random.value * 1.2f;
                rbody.isKinematic = true;
            }
        }

        float fvels = vels.magnitude;
        float trtrdr = 0;
        float trtrc = jbody.trtrace.time;
        // Target trail time is (speed − 4) × 0.36, clamped to 0–1.3. For example, speed 7 gives
        // 1.08. While parked the speed is 0, so the target is 0.
        fvels = (fvels - 4) * 0.36f; if (fvels < 0) fvels = 0; else if (fvels > 1.3f) { fvels = 1.3f; }

        // Within ±0.01 of the target the trail holds. Otherwise it grows at 1 per second or
        // shrinks at 2 per second.
        if (trtrc < fvels - 0.01f) trtrdr = 1;
        else if (trtrc > fvels + 0.01f) trtrdr = -2;
        jbody.trtrace.time = trtrc + trtrdr * dt;

        jbody.explore();
    }
}
