/*
 * Runs an anchor point that a takle can latch onto. init builds the sprites, test_enter decides
 * whether a takle may connect, and make_connect and make_unconnect record the link and start
 * effects that Update plays out each frame. Update counts down the reconnect cooldown, wobbles the
 * sprite after a release, cycles a random gloss blink, and pulses a light flash after a
 * connection. conn_pos writes is_wallcircle onto the static trintakle.w, so a trintakle must
 * already be initialized when it is called.
 */
using UnityEngine;

public class wall:entity
{
	public atlas atl_wall;
	public atlas atl_blink;
	public atlas atl_blight;
	public float blink_tm = 0; public int blink_cr = 0;
	public float blight_tm;
	public jtakle jconn;
	public float un_conn_t;
	public float vbr_t = 0;
	
	public bool is_wallcircle = false;
	
	
	/// <summary>
	/// Length of the wobble after a release. Update scales the swing by vbr_t/vbr_tm0, so it starts
	/// at 30 degrees and falls linearly to zero.
	/// </summary>
	public static float vbr_tm0 = 0.6f;
	public override entity init(Obj ac)
	{
		transform.position = world.v3accurate(new Vector3(ps.x, ps.y, 1));
		float agscl = gscl*0.8f;
		
		jconn = null;
		
		is_wall = true;
		vbr_t = 0;

		// In help mode only the training sprite is made, so atl_blink and atl_blight stay null and
		// Update skips both effects.
		if (!is_helpmode)
		{
			atl_wall = atlas.create_single(transform, texpack.tu_byname("point"));
			
			blessk.create (atl_wall.transform, new Vector3(-0.21f, 0.27f, -0.1f));

			
			atl_blink = atlas.create(transform, new Vector3(0,0,-0.3f), Resources.Load("tex/objects/holder_over_gloss") as Texture2D, 1);
			atl_blink.make_atlasset(0, new Vector2(0, 10*17), new Vector2(10*17, 17*10), new Vector2(3, 3), new Vector2(85, 85));
			atl_blink.SetScale(0.27f*agscl);
			
			atl_blight = atlas.create(transform, new Vector3(0,0,0.1f), Resources.Load("tex/objects/candy_particle") as Texture2D, 1);
			atl_blight.make_fullatlas();
			atl_blight.SetShader(Shader.Find("Added/Additive"));
			atl_blight.SetScale(0.7f*agscl);
			atl_blight.SetVisible(false);
		}
		else
		{
			atl_wall = atlas.create_single(transform, texpack.tu_byname("point_training"));
			atl_wall.SetColorizedShader();
		}
		
		return this;
	}
	
	public void Update()
	{
		float dltm = Time.deltaTime;

		if (un_conn_t > 0)
		{
			un_conn_t -= dltm;
		}
		
		if (vbr_t>0)
		{
			// Oscillation amplitude decays with the timer. At vbr_t 0.6 the swing is 30 degrees,
			// and at 0.3 it is 15 degrees.
			float vang = Mathf.Sin(vbr_t*53);
			float vk = vbr_t/vbr_tm0 * 30;
			transform.eulerAngles = new Vector3(0, 0, vang*vk);
			
			vbr_t -= dltm;
			if (vbr_t < 0)
				vbr_t = 0;
		}
		
		if (atl_blink!=null)
		{
			blink_tm += dltm;
			// After 3 s the timer jumps to a random value in [-2, 0], which gives a random pause
			// before the next blink.
			if (blink_tm>3.0f - 0)
				blink_tm = -Random.value*2.0f;

			
			// The frame is the tenths of a second, so 0.45 gives frame 4. Truncation toward zero
			// maps -0.05 to 0. Values at or below -0.1, and from 0.9 up, become 9, which hides the
			// sprite.
			int ntm = (int)(blink_tm/0.1f);
			if (ntm<0 || ntm>9)
				ntm = 9;
			
			if (blink_cr!=ntm)
			{
				blink_cr = ntm;
				
				if (blink_cr == 9)
					atl_blink.SetVisible(false);
				else
				{
					atl_blink.SetVisible(true);
					atl_blink.SetCadr(blink_cr);
				}
			}
		}

		float blght_tm0 = 0.76f;
		// blight_tm acts as a state. Negative starts a flash (make_connect sets -1), positive
		// counts the flash down, and zero means idle.
		if (atl_blight)
		{
			if (blight_tm<0)
			{
				blight_tm = blght_tm0;
				
				atl_blight.SetVisible(true);
				atl_blight.transform.localScale = new Vector3(0, 0, 1);
			}
			else if (blight_tm>0)
			{
				blight_tm -= dltm;
				if (blight_tm>0)
				{
					// an runs from 1 to 0, so the scale sin(an·π) grows and shrinks back with its
					// peak at 0.38 s, while the rotation unwinds from 36 degrees to 0.
					float an = blight_tm/blght_tm0;
					float vk = Mathf.Sin(an*3.1415926f);
					
					atl_blight.transform.localScale = new Vector3(vk, vk, 1);
					atl_blight.transform.eulerAngles = new Vector3(0, 0, an*36);
				}
				else
				{
					blight_tm = 0;
					
					atl_blight.SetVisible(false);
				}
			}
		}
	}
	
	public override bool test_enter(Vector2 mp, jtakle jt)
	{
		Vector2 wp = transform.position;
		bool jb = (wp-mp).magnitude<1.1f;
		// A test made within range during the cooldown restarts it at 0.4 s. The takle therefore
		// has to stay away until the timer runs out.
		if (un_conn_t>0 && jb)
		{
			un_conn_t = 0.4f;
		}
		return (!jconn && un_conn_t<=0 && jb);
	}
	
	public override void make_connect(jtakle jc, Vector2 dp)
	{
		jconn = jc;
		
		// This negative value makes the next Update start the flash.
		blight_tm = -1;
	}
	
	public override void make_unconnect()
	{
		jconn = null;
		un_conn_t = 0.4f;

		vbr_t = vbr_tm0;
	}

	public override Vector2 conn_pos(jtakle jtk)
	{
		// Returns a zero offset, so the connection point is the wall's own position.
		trintakle.w.is_wallcircle = is_wallcircle;
		return new Vector2(0, 0);
	}

	public override void make_a(float aa)
	{
		atl_wall.renderer.material.color = new Color(1, 1, 1, aa);
	}
}
