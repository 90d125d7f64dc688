/*
 * Plays a short closing animation on the GUI, only after the final level of the final room. A
 * green sheet rises from below to cover the screen, holds, then sinks away, while four edge frames
 * along its top cycle. create builds it once per run of the clip, Update advances through the
 * three timed phases, and clear destroys it when the last phase ends.
 */
using UnityEngine;

// the final clip: after the last level of the last room the green jelly fills the screen and pours off it
public class clip_final : MonoBehaviour {
	public static clip_final w;

	public float tm;
	public int cr;

	public atlas al_green;
	public atlas[] al_edge;
	public int edge_cr;

	public float hh;

	/// <summary>
	/// Phase lengths in seconds. For example, with tm=0.9, Update subtracts 0.8 and moves to phase
	/// 1 with tm=0.1.
	/// </summary>
	static float[] f_crfq={
		0.8f,	//0 the jelly rises
		2.0f,	//1 it fills the screen
		0.8f,	//2 it pours off
	};

	public static clip_final create() {
		// A second call while the clip is playing returns the existing clip and builds nothing
		// new.
		if (!w && is_final_level()) {
			GameObject go=new GameObject();
			go.name="clip_final";
			go.transform.parent=control.w.gui_place;
			go.transform.position=new Vector3(0,0,-45);
			w=go.AddComponent<clip_final>();
			w.init();

			print("start clip_final");
		}
		return w;
	}

	public static void clear() {
		if (w) {
			Destroy(w.gameObject);
			w=null;
			print("finish clip_final");
		}
	}

	static bool is_final_level() {
		int rm=world.w.room;
		int lv=world.w.level;
		// Room -1 means levels are counted in the free numbering; freemium_rl maps that index to a
		// room (x) and a level (y).
		if (rm==-1) {
			Vector2 rl=world.freemium_rl(lv);
			rm=(int)rl.x;
			lv=(int)rl.y;
		}
		return rm==world.max_room-1 && lv==world.max_level-1;
	}

	void init() {
		// Half the visible height: the sheet is 2*hh tall and moves between -hh and +hh.
		hh=15.0f/world.xscl;
		float ww=20.0f*world.y2xk;

		al_green=atlas.create(transform,new Vector3(0,-hh,0),Resources.Load("tex/ambient/green_final") as Texture2D,1);
		al_green.make_fullatlas();
		// With a top-centre anchor at y=-hh, the whole sheet starts just below the screen.
		al_green.SetAnchor(new Vector2(0.5f,1));
		al_green.SetScale(new Vector2(ww/al_green.asize.x,hh*2/al_green.asize.y));

		al_edge=new atlas[4];
		for (int i=0;i<al_edge.Length;i++) {
			al_edge[i]=atlas.create(al_green.transform,new Vector3(0,0,-0.1f),Resources.Load("tex/ambient/edge_final_"+(1+i)) as Texture2D,1);
			al_edge[i].make_fullatlas();
			// Bottom-anchored at the sheet's origin, so each edge sits on the sheet's top edge and
			// moves with it.
			al_edge[i].SetAnchor(new Vector2(0.5f,0));
			al_edge[i].MulScale(ww/al_edge[i].asize.x);
			al_edge[i].SetVisible(i==0);
		}
		edge_cr=0;

		tm=0;
		cr=0;
		sounds.play(snd.sc_jelly_fill);
	}

	void Update () {
		float delt=Time.deltaTime/world.game_timescale;
		tm+=delt;

		// A loop rather than an if, so a long frame can skip a whole phase.
		while (cr<f_crfq.Length && tm>f_crfq[cr]) {
			tm-=f_crfq[cr];
			cr++;
		}
		if (cr>=f_crfq.Length) {
			clear();
			return;
		}

		float k=tm/f_crfq[cr];
		float gy=hh;
		switch (cr) {
		case 0: gy=-hh+2*hh*k; break;
		case 1: gy=hh; break;
		case 2: gy=hh-2*hh*k; break;
		}
		al_green.transform.localPosition=new Vector3(0,gy,0);

		// Shows the next frame every 0.1 s: at tm=0.25, the frame is 2 % 4 = 2.
		int ecr=((int)(tm/0.1f))%al_edge.Length;
		if (ecr!=edge_cr) {
			al_edge[edge_cr].SetVisible(false);
			al_edge[ecr].SetVisible(true);
			edge_cr=ecr;
		}
	}
}
