/*
 * A chain link, loaded from a prefab under its parent jtakle, that starts kinematic and joins
 * another rigidbody either by a z-axis hinge or by a configurable joint that keeps it within
 * jtakle.chain_len of that body. Gizmos draw the link and, when the parent sets is_show_vels, its
 * velocity.
 */
using UnityEngine;

public class jtakle_chain : MonoBehaviour
{

    public jtakle jtkl;
    public Joint jt;
    public Joint jt_ad;
    public Joint jtcom;
    public Vector2 jb_anc;
    public Vector3 c_vel;

    public Transform tsprite;
    public Rigidbody trigid;

    public static jtakle_chain create_jc(jtakle jtk, Vector3 pos)
    {

        // The prefab must already carry a jtakle_chain with trigid assigned, because both are used
        // right below.
        GameObject gj = (GameObject)Instantiate(Resources.Load("objs/_takles/jtakle_chain_b"));
        gj.transform.parent = jtk.transform;
        jtakle_chain jc = gj.GetComponent<jtakle_chain>();
        jc.jtkl = jtk;
        jc.trigid.transform.position = pos;
        jc.trigid.isKinematic = true;
        jc.jb_anc = new Vector2(0, 0);

        return jc;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.gray;
        if (trigid)
        {
            Gizmos.DrawWireSphere(trigid.transform.position, 0.17f);
            if (jtkl && jtkl.is_show_vels)
            {
                Vector3 difv = trigid.velocity;
                Gizmos.color = Color.red;
                Gizmos.DrawLine(trigid.transform.position, trigid.transform.position + difv);
            }
        }
    }

    public Joint make_hjoint(Rigidbody conn_b)
    {
        // Destroy is deferred to the end of the frame, so the old and the new joint briefly
        // coexist.
        if (jt)
        {
            Destroy(jt);
        }
        if (jt_ad)
        {
            Destroy(jt_ad);
        }
        jt = trigid.gameObject.AddComponent<HingeJoint>();
        jt.axis = new Vector3(0, 0, 1);
        jt.connectedBody = conn_b;
        return jt;
    }

    public ConfigurableJoint make_tjoint(Rigidbody bass)
    {
        // Unlike make_hjoint, this leaves jt_ad in place.
        if (jt)
        {
            Destroy(jt);
        }
        ConfigurableJoint cj = trigid.gameObject.AddComponent<ConfigurableJoint>();
        jt = cj;

        Vector3 bpos = bass.transform.position;
        Vector3 cpos = trigid.transform.position;


        cj.anchor = new Vector3(0, 0, 0);
        cj.axis = new Vector3(0, 0, 1);

        cj.xMotion = ConfigurableJointMotion.Limited;
        cj.yMotion = ConfigurableJointMotion.Limited;
        cj.zMotion = ConfigurableJointMotion.Limited;

        cj.angularYMotion = ConfigurableJointMotion.Locked;
        cj.angularZMotion = ConfigurableJointMotion.Locked;


        // The other body is moved onto the link's x and y before it is attached, and is put back
        // afterwards.
        bass.transform.position = new Vector3(cpos.x, cpos.y, bpos.z);
        cj.connectedBody = bass;

        SoftJointLimit sl;
        sl = new SoftJointLimit();
        // With all three linear motions Limited, the link may drift up to chain_len from the
        // anchor in any direction.
        sl.limit = jtakle.chain_len;
        cj.linearLimit = sl;
        bass.transform.position = bpos;
        return cj;
    }
}
