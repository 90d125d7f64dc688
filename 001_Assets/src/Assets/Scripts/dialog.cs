/*
 * Shows one dialog at a time, held in the static w. create closes any open dialog, then builds a
 * background, up to three labelled buttons and word-wrapped body text, and freezes the menu
 * buttons. make_choice closes the dialog first and then acts on the choice according to the dialog
 * type. close removes the buttons, destroys the object and unfreezes the menus. showAlert instead
 * looks strings up by key and hands them to BaseFunctions.ShowAlert.
 */
using UnityEngine;

public class dialog : MonoBehaviour
{
	public static dialog w;
	
	public dlg		dtype;		
	public atlas	al_place;	
	public mlabel	lb_text0;	
	public mlabel	lb_text1;	
	public gbutton	gb_a;
	public string	lb_a_tx;
	public gbutton	gb_b;
	public string	lb_b_tx;
	public gbutton	gb_c;
	public string	lb_c_tx;
	
	
	/// <summary>
	/// An empty label leaves that button out; "X" as the second label turns it into a corner close
	/// button and centres the first button.
	/// </summary>
	public static dialog	create( dlg _dtp, string btn0, string btn1, string btn2 )
	{
		if( w )close();
		
		GameObject	dg_go = new GameObject();
		dg_go.name = "dialog";
		
		dg_go.transform.parent = control.w.gui_place;
		dg_go.transform.localPosition =new Vector3( 10, 15+6.5f/world.g_xscl(), -26 );		
		dg_go.layer = 12;
		
		w = dg_go.AddComponent<dialog>();
		w.dtype= _dtp;
		w.lb_a_tx = btn0;
		w.lb_b_tx = btn1;
		w.lb_c_tx = btn2;
		
		w.init();
		return w;
	}
	
	public static void close()
	{
		if( w ) {
			if( w.gb_a ) gbutton.remove_button( w.gb_a );
			if( w.gb_b ) gbutton.remove_button( w.gb_b );
			if( w.gb_c ) gbutton.remove_button( w.gb_c );
			
			GameObject.Destroy( w.gameObject );
			w = null;
			menus.unfreeze_buttons();
		}	
	}
	
	
	public static dlg	current()
	{
		dlg	result = dlg.d_none;
		if( w ) {
			result = w.dtype;
		}
		return result;
	}

	
	/// <summary>
	/// A null key gives an empty string. On Android the caption is joined into the message and the
	/// title is left empty.
	/// </summary>
	public static void showAlert( string capt_lnk, string text_lnk, string btn_lnk )
	{
		string capt_text = string.Empty;
		string main_text = string.Empty;
		string close_text = string.Empty;
		
		if( capt_lnk != null ) capt_text = world.string4key( capt_lnk  );
		if( text_lnk != null ) main_text = world.string4key( text_lnk  );
		if( btn_lnk != null ) close_text = world.string4key( btn_lnk );
		
		if( texpack.is_android )  BaseFunctions.ShowAlert(string.Empty, capt_text +" "+ main_text, close_text, null);
		else  BaseFunctions.ShowAlert(capt_text, main_text, close_text, null);	
	}	
	
	
	
	private void init()
	{
		al_place = null;
		lb_text0 = null;
		lb_text1 = null;
		gb_a = null;
		gb_b = null;
		gb_c = null;

		string	lb_txt0 = string.Empty;
		string	lb_txt1 = string.Empty;
		
		al_place = atlas.create_single( transform, texpack.tu_byname( "review_back" ) );
		al_place.transform.localPosition = new Vector3(0,0,1.3f);
		
		// The menu buttons stay frozen until close calls menus.unfreeze_buttons.
		menus.freeze_buttons();

		if( lb_a_tx != string.Empty ){
			gb_a = gbutton.make_button( bcn_type.b_revw, menu_funcs.mf_dlgbtn, new Vector2(0,0), w.al_place.transform, true, true );		
			gb_a.b_tag = 0;
			gb_a.atl.SetCadr(0);
			if( world.ln == lang.de || world.ln == lang.it || world.ln == lang.pt_PT || world.ln == lang.pt_BR ) {
				gb_a.atl.SetScale( new Vector2(1.2f, 1) );
				}
			
			if( lb_b_tx == "X" )
				gb_a.transform.localPosition = new Vector3(0, -10.0f, -0.2f);
			else
				gb_a.transform.localPosition = new Vector3(-5, -10.0f, -0.2f);
			

			gb_a.make_label( lb_a_tx, 0.15f, 0 );
		}
		if( lb_b_tx != string.Empty ){
			if( lb_b_tx == "X" ){
				gb_b = gbutton.make_button( bcn_type.pause_min, menu_funcs.mf_dlgbtn, new Vector2(0,0), w.al_place.transform, true, true );		
				gb_b.atl.SetTexture(Resources.Load("tex/gui/close_btn") as Texture2D);
				gb_b.atl.make_fullatlas();
				gb_b.transform.localPosition =new Vector3(8.2f, 7.3f, -0.2f );			
			} else {
				gb_b = gbutton.make_button( bcn_type.b_revw, menu_funcs.mf_dlgbtn, new Vector2(0,0), w.al_place.transform, true, true );		
				gb_b.atl.SetCadr(1);
				gb_b.transform.localPosition = new Vector3(5, -10.0f, -0.2f);
			}
			gb_b.b_tag = 1;
			gb_b.make_label( lb_b_tx, 0.15f, 0 );
		}
		if( lb_c_tx != string.Empty ){
			gb_c = gbutton.make_button( bcn_type.b_revw, menu_funcs.mf_dlgbtn, new Vector2(0,0), w.al_place.transform, true, true );		
			gb_c.b_tag = 2;
			gb_c.atl.SetCadr(2);
			gb_c.transform.localPosition = new Vector3(0, -13.5f, -0.2f);
			gb_c.make_label( lb_c_tx, 0.15f, 0 );
		}
		
		switch( dtype ){
			case dlg.d_reset:	
				lb_txt0 = string.Empty; lb_txt1 = world.string4key("dlg_reset_text");
				break;
			case dlg.d_upsell:
				lb_txt0 = string.Empty; lb_txt1 = world.string4key("bt_unlock_game")+" ";  //extra ending
				break;
			case dlg.d_rateit:	
			string db_str = "mac";

			lb_txt0 = world.string4key("dlg_review_"+db_str+"_capt"); 
			lb_txt1 = world.string4key("dlg_review_"+db_str+"_txt")+" ";  //extra ending
			
			// Swaps the tags of the first two buttons. This needs both labels to be non-empty,
			// since gb_a and gb_b are used without a check.
			gb_a.b_tag = 1;
			gb_b.b_tag = 0;
			break;
		}
		
		// The caption sits lower, at 3.5, when the body has fewer than two characters; the body
		// starts at 4.1, or at 4.9 when there is no caption.
		float lb_y = 5.9f ; if( lb_txt1.Length < 2 ) lb_y = 3.5f;
		lb_text0 = mlabel.create_label( new Vector2(0,0), lb_txt0, 0.5f );
		
		lb_text0.SetSize( world.ln==lang.ja ? 0.42f : 0.47f );
		lb_text0.transform.parent		= al_place.transform;
		lb_text0.transform.localPosition  = new Vector3(0,lb_y,-0.5f);
		lb_text0.transform.localScale     = new Vector3(0.56f,0.56f,1.0f);
		lb_text0.SetColor(new Color(0,0,0,1));
		lb_text0.gameObject.layer = 12;
		
		float	lb_sk = 0.46f, ll_add = 4.1f;  if( lb_txt0 == string.Empty ) ll_add = 4.9f;
		lb_text1 = mlabel.create_label( new Vector2(0,0), string.Empty, lb_sk );		
		lb_text1.SetSize( lb_sk );
		lb_text1.transform.parent		= al_place.transform;
		lb_text1.transform.localPosition  = new Vector3(0,ll_add,-0.5f);
		lb_text1.transform.localScale     = new Vector3(0.56f,0.56f,1.0f);
		lb_text1.SetColor(new Color(0,0,0,1));
		lb_text1.gameObject.layer = 12;
		
		int	tmp_ln = lb_txt1.Length;

		int pls = 0; 
		float wide = 7.5f; // without local scaling
		float drop = -0.84f; //vert alignment

		if( world.is_ln_asian ) drop += -0.12f;
		string pls_txt = string.Empty;
		// Greedy wrap: the line is measured before each character is added, and once its
		// half-width passes wide it is cut at the last space, which is dropped. The characters
		// after that space are read again onto a new label placed drop lower. Example: with "ab
		// cd" too wide, "ab" stays and i goes back to 3, so "cd" starts the next line.
		for( int i=0; i<tmp_ln; i++ ) 
		{
			lb_text1.SetText( pls_txt );
			
			float ext_x = lb_text1.lb_mesh.renderer.bounds.extents.x;
			if( ext_x > wide ) 
			{
				pls--;
				int i0 = i, pl0 = pls;
				while( pls>0 && pls_txt[pls] != ' ' ) {
					pls--;
					i--;
				}
				// Example: with "abcde" too wide and no space, "abcd" stays and i returns to 4, so
				// only "e" moves down.
				if( pls==0 && pl0>0 ) { pls = pl0; i = i0-1; } // no space: break the line at its width
				string strA = string.Empty;
				for( int l=0; l<pls; l++ ) strA += pls_txt[l];
				
				lb_text1.SetText(strA);
				Debug.Log("add x" + pls + " to string[" + strA + "]");
				
				mlabel lb_text2 = mlabel.create_label( new Vector2(0,0), string.Empty, lb_sk );
				lb_text2.SetSize( lb_sk );
				lb_text2.transform.parent = al_place.transform;
				lb_text2.transform.position =  lb_text1.transform.position + new Vector3(0,drop,0);
				lb_text2.transform.localScale = new Vector3( 0.56f, 0.56f, 1);
				lb_text2.SetColor(new Color(0,0,0,1));
				lb_text2.gameObject.layer = 12;
				
				lb_text1 = lb_text2;
				pls_txt = string.Empty;
				pls = 0;
			}
			
			pls_txt +=	lb_txt1[i];
			pls++;
		}
		// Writes the last partial line; with an empty body the loop never runs and the label stays
		// empty.
		lb_text1.SetText( pls_txt );
	
	}
	

	public void make_choice( int _ch )
	{
		// Choice 0 maps to firstButton and any other choice to secondButton.
		BaseFunctions.DialogResult	dr = (_ch==0) ? BaseFunctions.DialogResult.firstButton : BaseFunctions.DialogResult.secondButton;		
		
		Debug.Log( "dialog " + dtype + " choise: " + _ch );
		
		// Closing first clears w and unfreezes the menus before the choice is handled.
		close();
		
		switch( dtype ){
			case dlg.d_reset:	
				if( _ch == 0 ) { //OK
					Debug.Log( "game reset" );
					
					info_room.clear_rooms();
				}
				
				// The reset dialog clears rooms only on choice 0, but resets the scroll value on
				// any choice.
				room_select.sh_y = 0;
				break;
				
				
			case dlg.d_rateit:	
			afterlevel.w.delegate_review( dr );
			
			break;
			case dlg.d_upsell:
				// Choice 0 means buy, 2 means unlock, and any other choice means close.
				nfc_startmenu.delegate_upsellpress( _ch==0 ? "buy" : (_ch==2 ? "unlock" : "close") );
				break;
		}
	}
	
	
}
