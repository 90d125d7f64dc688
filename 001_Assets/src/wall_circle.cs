/*
 * A wall entity made of a ring of child walls that spin around a center, optionally sliding back
 * and forth along a fixed offset. init reads the settings from an Obj and builds a dashed circle
 * mesh as a visual guide. It also spawns wcr_pcnt wall entities on an ellipse under tr_rotator and
 * starts a looping rotation sound. Each frame, Update moves the center through a move, pause,
 * return, pause cycle, advances and wraps the angle, rotates tr_rotator and recomputes the rotated
 * point offsets in vcn. make_dot_perimetr and make_entire_perimetr turn vcn into vertex and
 * triangle arrays in vc2 and tr2.
 */
using UnityEngine;

public class wall_circle : entity {
    public bool is_acted;
    public jtakle jconn;
    /// <summary>
    /// Counts down in Update while positive; nothing here sets it.
    /// </summary>
    public float un_conn_t;

    public Transform tr_rotator;
    public Transform tr_bottom;
    public GameObject ts_circle;
    public Texture ts_crcl_texture;
    public Mesh ts_mesh;
    public sprite sp_center;
    public sprite sp_rotator;

    /// <summary>
    /// Offsets of the ring points from the center, rotated by the current wcr_an, with one entry
    /// per child wall.
    /// </summary>
    public Vector2[] vcn;
    /// <summary>
    /// vc2 and tr2 are filled by make_dot_perimetr or make_entire_perimetr from vcn.
    /// </summary>
    public Vector2[] vc2;
    public int[] tr2;
    /// <summary>
    /// Full sliding offset. The center moves from ps to ps + m_vc and back.
    /// </summary>
    public Vector2 m_vc;
    public float m_t_mov; //time to move
    public float m_t_stp; //time to stop
    /// <summary>
    /// Time into the current slide cycle, wrapped in Update.
    /// </summary>
    public float m_t;

    public float wcr_rad; //circle rad
    public float wcr_an; //circle angle
    public float wcr_h; //circle height
    public int wcr_pcnt; //p count
    public bool wcr_is_dot;
    public float wcr_vel; //velocity angle

    /// <summary>
    /// One slot per world.w.n_takles, allocated in init.
    /// </summary>
    public float[] jtf_an;
    public float[] jtf_len;

    public wall_circle() {
    }

    /// <summary>
    /// Draws the collider box scaled by the transform, or a unit cube scaled by the transform when
    /// there is no collider.
    /// </summary>
    public void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Vector3 sc = transform.localScale;
        Vector3 sz = Vector3.one;
        if(collider) {
            sz = (collider as BoxCollider).size;
        }
        Gizmos.DrawWireCube(transform.position, new Vector3(sc.x * sz.x, sc.y * sz.y, sc.z * sz.z));
    }
    
    /// <summary>
    /// Converts the Obj fields into runtime state. m_ang is read as radians, because it is passed
    /// straight to Cos and Sin.
    /// </summary>
    public override entity init(Obj ac) {
        transform.position = new Vector3(ps.x, ps.y, 1f);
        float mang = ac.m_ang;
        float len = ac.m_len;
        m_vc = new Vector2(Mathf.Cos(mang), Mathf.Sin(mang)) * len;
        m_t_mov = ac.m_t_mov;
        m_t_stp = ac.m_t_stop;
        wcr_rad = ac.wcr_rad;
        wcr_an = ac.wcr_an;
        wcr_h = ac.wcr_h;
        wcr_pcnt = (int)(ac.wcr_pcnt);
        wcr_is_dot = (ac.wcr_is_dot == 1);
        // The angular speed is divided by the world time scale, so the spin rate is set per unit
        // of game time.
        wcr_vel = ac.wcr_vel / world.game_timescale;
        jconn = null;

        // Zero-filled so that the make_* methods can run before the first Update.
        vcn = new Vector2[wcr_pcnt];
        for(int i = 0; i < wcr_pcnt; ++i) {
            vcn[i] = new Vector2(0, 0);
        }
        
        //physics
        is_wall = true;
        
        jtf_an = new float[world.w.n_takles];
        jtf_len = new float[world.w.n_takles];

        MeshRenderer mr = ts_circle.AddComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;
        // Semi-transparent tint on a custom alpha shader for the guide circle.
        mr.material = new Material(Shader.Find("Added/SimpleAlpha"));
        mr.material.color = new Color(.949019f, .745098f, .474509f, 0.7f);
        ts_mesh = new Mesh();
        ts_circle.AddComponent<MeshFilter>().mesh = ts_mesh;
        float rad = wcr_rad;
        float bw = 0.17f; 
        // Number of dashes, chosen so they are spaced about 0.34 units apart along the
        // circumference (twice bw). Example: rad 2 gives 2 * 3.1416 / 0.17 * 0.5 = 18.48, rounded
        // to 18.
        int lr = Mathf.RoundToInt(rad * Mathf.PI / bw * 0.5f);
        Vector3[] vs = new Vector3[lr * 4];
        Vector2[] uvs = new Vector2[lr * 4];
        int[] trs = new int[lr * 6];
        // bw is rescaled to rad / lr, so with rad 2 and 18 dashes it becomes about 0.111. Each
        // dash is then 0.8 * bw thick and 3 * bw long.
        bw = rad / lr;
        for (int i = 0; i < lr; ++i) {
            // Dividing PI by 0.5 gives 2 * PI, so the dashes are spread evenly around the full
            // circle.
            float ang = (0f + i) / (0f + lr) * Mathf.PI / 0.5f;
            Vector2 vc = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang)) * rad;
            Vector2 dr = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang)) * bw * 0.4f;
            Vector2 dr2 = new Vector2(Mathf.Cos(ang - Mathf.PI / 2), Mathf.Sin(ang - Mathf.PI / 2)) * bw * 1.5f;
            vs[i * 4] = vc - dr - dr2;
            vs[i * 4 + 1] = vc - dr + dr2;
            vs[i * 4 + 2] = vc + dr + dr2;
            vs[i * 4 + 3] = vc + dr - dr2;
            // Each dash is a quad on vertices i*4 to i*4+3, split into two triangles, and each
            // quad maps the whole texture.
            trs[i * 6] = i * 4; trs[i * 6 + 1] = i * 4 + 2; trs[i * 6 + 2] = i * 4 + 1;
            trs[i * 6 + 3] = i * 4; trs[i * 6 + 4] = i * 4 + 3; trs[i * 6 + 5] = i * 4 + 2;
            uvs[i * 4] = new Vector2(0, 0);
            uvs[i * 4 + 1] = new Vector2(0, 1);
            uvs[i * 4 + 2] = new Vector2(1, 1);
            uvs[i * 4 + 3] = new Vector2(1, 0);
        }
        ts_mesh.Clear();
        ts_mesh.vertices = vs;
        ts_mesh.uv = uvs;
        ts_mesh.triangles = trs;
        for (int i = 0; i < wcr_pcnt; ++i) {
            // The negative angle places the walls clockwise. The y term is scaled by wcr_h, so the
            // walls sit on an ellipse while the guide mesh stays a plain circle.
            float ang = -Mathf.PI * 2 / wcr_pcnt * i;
            //place walls in shape of circle
            Vector2 v = new Vector2(Mathf.Cos(ang) * wcr_rad, Mathf.Sin(ang) * wcr_rad * wcr_h);
            wall wl = (wall)entity.create("wall", ps + v, new Vector2(1f, 1f), ac);
            wl.is_wallcircle = true;
            // Parenting the walls to tr_rotator makes the per-frame rotation of tr_rotator carry
            // them all.
            wl.transform.parent = tr_rotator;
            wl.tp = w_type.wall_circle_h;
        }
        sounds.inc_loop(l_snd.ls_can_rotation);
        return this;
    }
    
    void Update() {
        float dt = Time.deltaTime;
        float div = 0;
        if(m_vc.x != 0 || m_vc.y != 0) {
            m_t += dt;
            // Example with m_t_mov 1 and m_t_stp 0.5: div goes from 0 to 1 over 0 to 1 s, stays 1
            // until 1.5 s, goes back to 0 by 2.5 s, and stays 0 until 3 s. Then 3 s is subtracted
            // from m_t.
            if(m_t < m_t_mov) { div = m_t / m_t_mov; }
            else
            if(m_t < m_t_mov + m_t_stp) { div = 1; }
            else
            if(m_t < m_t_mov * 2 + m_t_stp) { div = 1 - (m_t - m_t_mov - m_t_stp) / m_t_mov; }
            else
            if(m_t < m_t_mov * 2 + m_t_stp * 2) { div = 0; }
            else { m_t -= (m_t_mov * 2 + m_t_stp * 2); }
        }
        // The center is recomputed from ps every frame, so the movement never drifts.
        Vector3 pos = new Vector3(ps.x, ps.y, 1f) + (Vector3)m_vc * div;
        transform.position = pos;
        if(un_conn_t > 0) {
            un_conn_t -= dt;
        }
        wcr_an += wcr_vel * dt;
        // Keeps the angle within -PI..PI. A single correction is enough as long as one frame's
        // step stays below 2 * PI.
        if(wcr_an > Mathf.PI) {
            wcr_an -= Mathf.PI * 2;
        }
        if(wcr_an < -Mathf.PI) {
            wcr_an += Mathf.PI * 2;
        }
        // tr_rotator takes the angle in degrees, while wcr_an is in radians.
        tr_rotator.localEulerAngles = new Vector3(0, 0, wcr_an * 180 / Mathf.PI);
        for(int i = 0; i < wcr_pcnt; ++i) {
            float ang = -Mathf.PI * 2 / wcr_pcnt * i;
            // Same ellipse formula as the wall placement in init, so vcn follows the walls'
            // current offsets from the center.
            Vector2 v = new Vector2(Mathf.Cos(ang) * wcr_rad, Mathf.Sin(ang) * wcr_rad * wcr_h);
            vcn[i] = logic.vrot(v, wcr_an);
        }
    }

    /// <summary>
    /// Puts a rhombus 0.3 wide in each direction around every point: four vertices and two
    /// triangles, (0,1,2) and (0,2,3).
    /// </summary>
    public void make_dot_perimetr() {
        int lr = vcn.Length;
        vc2 = new Vector2[lr * 4]; //each point is a rhombus
        tr2 = new int[lr * 6]; //2 triangles per point
        float rs = 0.3f;
        for(int i = 0; i < lr; ++i) {
            vc2[i * 4] = vcn[i] + new Vector2(-rs, 0);
            vc2[i * 4 + 1] = vcn[i] + new Vector2(0, rs);
            vc2[i * 4 + 2] = vcn[i] + new Vector2(rs, 0);
            vc2[i * 4 + 3] = vcn[i] + new Vector2(0, -rs);
            tr2[i * 6] = i * 4;
            tr2[i * 6 + 1] = i * 4 + 1;
            tr2[i * 6 + 2] = i * 4 + 2;
            tr2[i * 6 + 3] = i * 4;
            tr2[i * 6 + 4] = i * 4 + 2;
            tr2[i * 6 + 5] = i * 4 + 3;
        }
    }

    /// <summary>
    /// Builds one closed band 0.6 wide through all points. Each point gets an inner and an outer
    /// vertex, and each gap to the next point becomes two triangles.
    /// </summary>
    public void make_entire_perimetr() {
        int lr = vcn.Length;
        vc2 = new Vector2[lr * 2];
        tr2 = new int[lr * 6];
        //side_dir[] - calculate each sides direction
        int i = 0;
        float[] side_dir = new float[(lr)]; //side direction
        float[] side_dirn = new float[(lr)]; //averaged direction at each point
        for(i = 0; i < lr; ++i) {
            Vector2 dif = vcn[(i + 1) % lr] - vcn[i];
            // Atan2 of the edge plus PI/2 gives the direction perpendicular to the edge from point
            // i to point i+1.
            side_dir[i] = (Mathf.Atan2(dif.y, dif.x) + Mathf.PI / 2);
        }
        float rs = 0.3f;
        for(i = 0; i < lr; ++i) {
            // The normal at a point blends the normals of its incoming and outgoing edges through
            // logic.a_ler at 0.5, so the band bends smoothly at corners.
            side_dirn[i] = logic.a_ler(side_dir[(i - 1 + lr) % lr], side_dir[i], 0.5f);
            Vector2 dr = new Vector2(Mathf.Cos(side_dirn[i]), Mathf.Sin(side_dirn[i])) * rs;
            vc2[i * 2] = vcn[i] - dr;
            vc2[i * 2 + 1] = vcn[i] + dr;
            tr2[i * 6] = i * 2;
            tr2[i * 6 + 1] = i * 2 + 1;
            // The modulo wraps the last point onto the first. Example with lr 4: i = 3 uses
            // vertices 6, 7, 0 and 7, 1, 0, which closes the loop.
            tr2[i * 6 + 2] = (i * 2 + 2) % (lr * 2);
            tr2[i * 6 + 3] = i * 2 + 1;
            tr2[i * 6 + 4] = (i * 2 + 3) % (lr * 2);
            tr2[i * 6 + 5] = (i * 2 + 2) % (lr * 2);
        }
    }
}
