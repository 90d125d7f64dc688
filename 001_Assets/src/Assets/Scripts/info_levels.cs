/*
 * Holds player progress for every level, grouped by room, and saves it to one binary file per
 * room. Each file holds a version number followed by each level's fields in a fixed order. Rooms
 * are indexed by room number plus one. Room -1 levels are first mapped to a real room and level
 * through world.freemium_rl. save_info records a finished level, opens the next one and writes the
 * affected room files. The summary methods add up stars, scores and completed levels from the
 * loaded tables.
 */
using UnityEngine;
using System.IO;

public class info_level {
	public bool is_completed;
	public bool is_opened;

	public int star_cnt;
	public float l_time;
	
	public int l_garbage;
	public int l_score;

	public info_level(){	
		
	}
	
	
	public void init_level(){
		
		is_completed = false;
		is_opened = false;

		star_cnt = 0;
		// -1 is the default for l_garbage, and 0 in l_time means no time recorded yet.
		l_garbage = -1;
		l_time = 0;
		l_score = 0;
	}
	
	
	/// <summary>
	/// The field order is the file format, and Read must match it. Each record is 18 bytes: two
	/// bools of 1 byte each, then three ints and one float of 4 bytes each.
	/// </summary>
	public void Write(BinaryWriter writer)
    { 
        // simple types
        writer.Write(is_completed);
        writer.Write(is_opened);

		writer.Write(star_cnt);
		writer.Write(l_garbage);
		writer.Write(l_time);
		writer.Write(l_score);

    } 
 
    public void Read(BinaryReader reader)
    {
        is_completed = reader.ReadBoolean();
		is_opened = reader.ReadBoolean();
		
		star_cnt = reader.ReadInt32();
		l_garbage = reader.ReadInt32();
		l_time = reader.ReadSingle();
		l_score = reader.ReadInt32();
    }
	
}

public class info_room {
	/// <summary>
	/// A file whose leading number differs from this is not read, so its levels keep their
	/// defaults.
	/// </summary>
	public static int info_ver = 4;
	
	public static int stars_cnt;
	public static info_room[] rooms;
	
	public info_level[] levels; // actual record tables

	public info_room(){	
		
	}
	
	public static void init_rooms(){
		
		// Needs world.max_room + 1 slots because the index is the room number plus one. The total
		// methods below skip index 0.
		rooms = new info_room[world.max_room+1];
		
		for(int rn=0;rn<world.max_room+1;rn++){
			rooms[rn] = new info_room();
			rooms[rn].init_levels();
			
			load_room(rn);
			
		}
	}
	
	public static void clear_rooms(){
		for(int rn=0;rn<world.max_room+1;rn++){
			info_level[] lvl = rooms[rn].levels;
			for(int i=0;i<world.max_level;i++) lvl[i].init_level();
			
			save_room(rn);
		}
	}

	public static string file4room(int rn){
		return files.GetDocumentsPath()+"rinfo_"+rn+".dat";
	}
	
	public static void save_room(int rn){
		
		// Nothing is saved on the web player platforms. FileMode.Create truncates any existing
		// file.
		if(Application.platform == RuntimePlatform.OSXWebPlayer ||
		   Application.platform == RuntimePlatform.WindowsWebPlayer) return;
		
		FileStream sr = new FileStream(file4room(rn), FileMode.Create);
		
		Debug.Log ("save room: "+file4room(rn));
		
		if(sr!=null){
			BinaryWriter writer = new BinaryWriter(sr);
			try {
			// write version
			writer.Write(info_ver);
			rooms[rn].Write(writer);
			} finally {
			writer.Close();
			sr.Close();
			}
		}
		
	}
	
	public static void load_room(int rn){
		
		if(Application.platform == RuntimePlatform.OSXWebPlayer ||
		   Application.platform == RuntimePlatform.WindowsWebPlayer) return;
		
		string path = file4room(rn);
		
		// A missing file or a version mismatch leaves the defaults in place. A short file raises
		// EndOfStreamException, which is an IOException, so it is logged and the levels read
		// before it keep their loaded values.
		if(File.Exists(path)){
			FileStream sr = new FileStream(path, FileMode.Open);
			BinaryReader reader = new BinaryReader(sr);
			try {
			// read version
			int ver = reader.ReadInt32();
			if(ver==info_ver){				
				rooms[rn].Read(reader);
			}
			} catch(IOException e) {
				Debug.Log ("broken room file: "+path+" "+e.Message);
			}
			reader.Close();
			sr.Close();
		}
		
	}
	
	public static void save_info(){

		
		int rn = world.w.room;
		int rn2 = -2;
		int lvl = world.w.level;
		

		// convert false levels:
		if(rn==-1){
			Vector2 rl = world.freemium_rl(world.w.level);
			rn = (int)rl.x;
			lvl = (int)rl.y;
		}
		
		// Marks the level completed and opens the next one: within the room unless the level index
		// is 19, or the next entry in the freemium order unless this is the last one.
		info_level ltbl = rooms[rn+1].levels[lvl];
		
		//cyclic global room numbers
		Debug.Log ("completed rn ln: "+rn+";  "+lvl);
			
		ltbl.is_completed = true;
		ltbl.is_opened = true;
		
		if(world.w.room != -1){
			if(lvl!=19) rooms[rn+1].levels[lvl+1].is_opened = true;
		} else {
			if(world.w.level<world.max_freelevel-1){
				Vector2 rl = world.freemium_rl(world.w.level+1);
				rn2 = (int)rl.x;
				rooms[rn2+1].levels[(int)rl.y].is_opened = true;	
				
				Debug.Log ("opened: " + rn2+"; "+rl.y);
			}
		}
		
		
		// Keeps the best results: the most stars, the shortest time (0 counts as no time yet) and
		// the highest score.
		if(ltbl.star_cnt < world.w.coinsn) ltbl.star_cnt = world.w.coinsn;
		if(ltbl.l_time > world.w.g_time || ltbl.l_time == 0) ltbl.l_time = world.w.g_time;
		if(ltbl.l_score < world.w.pts_04) ltbl.l_score = world.w.pts_04;
		
		Debug.Log ("save rooms: "+rn+",  "+rn2);
		
		save_room(rn+1);
		
		// The second file is written only when the opened freemium level lies in another room.
		if(rn2>-2 && rn2!=rn) save_room(rn2+1);
		
	}
	
	public static string print_info(){
		int rn = world.w.room;
		int lvl = world.w.level;
		
		info_level ltbl = lv_info(rn, lvl);
		
		return "level "+lvl+": "+ltbl.star_cnt+" t="+ltbl.l_time;
	}
	
	public static info_level lv_info(int rm, int lv){
		
		// convert false levels:
		if(rm==-1){
			Vector2 rl = world.freemium_rl(lv);
			rm = (int)rl.x;
			lv = (int)rl.y;
		}
		
		return rooms[rm+1].levels[lv];
	}
	
	public static int stars_all(){
		int star_cnt = 0;
		for(int rn=0;rn<world.max_room;rn++) 
		for(int lv=0;lv<world.max_level;lv++) 
			star_cnt += rooms[rn+1].levels[lv].star_cnt;

		return star_cnt;
	}

	public static int stars_inroom(int _rn){
		int star_cnt = 0;
		for(int lv=0;lv<world.max_level;lv++) 
			star_cnt += rooms[_rn+1].levels[lv].star_cnt;

		return star_cnt;
	}

	public static int score_inroom(int _rn){
		int score = 0;
		for(int lv=0;lv<world.max_level;lv++) 
			if(rooms[_rn+1].levels[lv].is_completed) score+=rooms[_rn+1].levels[lv].l_score;

		return score;
	}


	public static int levels_comleted(){
		int lv_cnt = 0;
		for(int rn=0;rn<world.max_room;rn++) 
		for(int lv=0;lv<world.max_level;lv++) 
			if(rooms[rn+1].levels[lv].is_completed) lv_cnt++;
			
		return lv_cnt;
	}
	
	public static int lvlcomplete_inroom(int _rn){
		int lv_cnt = 0;
		for(int lv=0;lv<world.max_level;lv++) 
			if(rooms[_rn+1].levels[lv].is_completed) lv_cnt++;
		
		return lv_cnt;
	}

	public static bool last_room_completed(){
		// Index world.max_room holds the highest room number, max_room - 1.
		return rooms[world.max_room].levels[world.max_level-1].is_completed;
	}
	
	public static int stars2open(int rn){
		int sto = 0;
		// Stars required per room: 0 for room 0, 10 for room 1, 20 for room 2, and 0 for any other
		// room.
		switch(rn){
			case(0): sto = 0; break;
			case(1): sto = 10; break;
			case(2): sto = 20; break;
		}
		
		return sto;
	}



	public void init_levels(){
		
		levels = new info_level[world.max_level];
		
		for(int i=0;i<world.max_level;i++) {
			levels[i] = new info_level();
			levels[i].init_level();
		}
	}
	
	
	public void Write(BinaryWriter writer)
    { 
		// Levels are written and read in index order, so the file size is 4 + 18 × levels.Length
		// bytes.
		for(int i=0;i<levels.Length;i++) {
			levels[i].Write(writer);
		}
		
    } 
 
    public void Read(BinaryReader reader)
    {
        for(int i=0;i<levels.Length;i++) {
			levels[i].Read(reader);
		}
    }
	
	
}
