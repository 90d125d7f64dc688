using UnityEngine;

/// <summary>
/// Splash sequence. ccr is the step: 0 and 2 show the logo, 3 loads the game scene, 4 is idle after
/// loading.
/// </summary>
public class splash_screens_1st : MonoBehaviour {
	
	public int ccr;
	public float tm;
	
	public bool is_android=false;
	
	public atlas al_splash;
	public bool is_nmlogo;
    public int landingpage_ui;
	
	void Start () {
    int ssz= Screen.height;
    print ("Awake first logo screen;  sh="+ssz);

    ccr = 0;
    tm = 0;
    is_nmlogo = false;
    is_android = (Application.platform == RuntimePlatform.Android);


    // The logo texture exists only for these heights; any other height falls back to the 1024 set.
    // Android always uses the 320 set.
    if(ssz!=480 && ssz!=960 && ssz!=1024 && ssz!=2048 && ssz!=1136)
	   ssz = 1024;

	if(is_android)
	   ssz = 320;

	int stm = ssz;
    

  
    // Loads e.g. "tex/gui/g5logo1024".
    al_splash = atlas.create(transform, new Vector3(0, 0, 0), Resources.Load("tex/gui/" + "g5logo" + stm) as Texture2D,1);
    
    al_splash.make_fullatlas();

    if (is_android)
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        float hh = Screen.height;
        float ww = Screen.width;

        // Widens the logo for screens wider than 3:2, never shrinks it. At 1920x1080: 1.778 / 1.5
        // = 1.185, so the scale is 960 / 320 * 1.185 = 3.56.
        float asp_k = ((ww / hh) / 1.5f);
        if (asp_k < 1)
            asp_k = 1;
        al_splash.SetScale(960f / ssz * asp_k);
    }
    else
    {
        al_splash.SetScale(960f / ssz);
    }
        print("world.g_xscl()=" + world.g_xscl());
    al_splash.Awake();


    landingpage_ui = 0;
    print("show landingpage_ui = "+landingpage_ui);
    
    if (Application.platform == RuntimePlatform.OSXEditor)
    	landingpage_ui = 0;


    if(landingpage_ui==0)
    	Screen.orientation = ScreenOrientation.Portrait;
    
}


  void Update () {
	   	tm += Time.deltaTime;
    
	
    // ml is the first touch's phase: 0 none, 1 began, 2 moved or stationary, 3 ended or canceled.
    int ml = 0;
    Vector2 touch = new Vector2();
    if (Input.touchCount != 0)
    {
        
        
        if (Input.GetTouch(0).phase == TouchPhase.Began) 
        
            ml = 1;
        
        else if ( Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
        ml=3;
        
        else if ( Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
        ml=2;
	    touch = Input.GetTouch(0).position;

        if(ml!=0)
        print("ml="+ml);

    }
    
    

                    
	    
	    // Escape jumps straight to the logo swap step, leaving the landing page in portrait first.
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
	    	if(landingpage_ui!=0){
				    landingpage_ui = 0;
                	Screen.orientation = ScreenOrientation.Portrait;
            }
	    	ccr = 2;}
	
	if(ccr==0)
		{
		 if(landingpage_ui==0)
		  {
	    		ccr=2;
		  }else
	      {
		    if(ccr>20)
		      {   ccr = 2;}
		    if(ml==3)
		      {   ccr = 2;}  
		  }
	    }

		
	    		
    else if(ccr==2)
    {
		    // Moves on to step 3 so the scene loads on the next frame.
		    if(landingpage_ui==0)
		    	{
		    		ccr++;
		    		ml=0;

		    		print("stop landing.");

		    // is_nmlogo makes the texture swap happen once, even if step 2 runs again.
		    if(!is_nmlogo){
		    	is_nmlogo=true;
		    	al_splash.SetTexture(Resources.Load("tex/gui/"+"dortador_23") as Texture2D);
	    		al_splash.make_fullatlas();
                    if (is_android)
                    {
                        al_splash.SetScale(1);
                    }

                    al_splash.SetVisible(true);
		    	}
		    		;}
    	
    	}
    		
    else if(ccr==3) 
    {
    	
    	// Advances past 3 before loading so LoadLevel is not issued again on later frames.
    	ccr++;
    	ml=0;
		print("load game scene");

		Application.LoadLevel("gamescene");

	}
    	
    }

  void OnGUI () {

}

}
