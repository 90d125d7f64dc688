/*
 * Static helpers for 2D geometry and colour work in Unity. One group handles line and segment
 * intersection, walking a polyline and projection ratios. Another maps values and wraps or blends
 * angles in radians. A third rotates vectors, builds bounding boxes and runs hit tests against
 * rectangles and outlines. The rest computes mesh tangents from UVs and converts HSL to RGB. The
 * methods keep no state of their own.
 */
using UnityEngine;

public class logic {
	public static string crypt_md5(string strToEncrypt){
        return strToEncrypt;
	}
	

    /// <summary>
    /// Writes each segment as y = k*x - b. A vertical segment is nudged by 0.00002 in x so the
    /// slope stays finite. Parallel slopes (dx == 0) return false. Otherwise the crossing point
    /// must fall inside both segments' x and y spans, with 0.0001 slack. Example: (0,0)-(2,2) and
    /// (0,2)-(2,0) give k0=1, b0=0, k1=-1, b1=-2, dx=2, and the point (1,1).
    /// </summary>
    public static bool intersect(Vector2 p1,Vector2 p2,Vector2 d1,Vector2 d2){
        bool b=false;
        if(Mathf.Abs(p1.x-p2.x)<0.00001f){
            p1.x-=0.00002f;
        }
        float k0=(p2.y-p1.y)/(p2.x-p1.x);
        float b0=k0*p1.x-p1.y;

        if(Mathf.Abs(d1.x-d2.x)<0.00001f){
            d1.x-=0.00002f;
        }
        float k1=(d2.y-d1.y)/(d2.x-d1.x);
        float b1=k1*d1.x-d1.y;
    
    
        float dx=k0-k1;
        if(dx!=0){
            float px=-(b1-b0)/dx;
            float py=(b0*k1-b1*k0)/dx;
        
            //是否在线段上
        
            b=true;
            if((p1.x<p2.x && (px<p1.x-0.0001f||px>p2.x+0.0001f))
                ||(p1.x>p2.x && (px>p1.x+0.0001f||px<p2.x-0.0001f))){
                b=false;
            }
            if((p1.y<p2.y && (py<p1.y-0.0001f||py>p2.y+0.0001f))
                ||(p1.y>p2.y && (py>p1.y+0.0001f||py<p2.y-0.0001f))){
                b=false;
            }
            if((d1.x<d2.x && (px<d1.x-0.0001f||px>d2.x+0.0001f))
                ||(d1.x>d2.x && (px>d1.x+0.0001f||px<d2.x-0.0001f))){
                b=false;
            }
            if((d1.y<d2.y && (py<d1.y-0.0001f||py>d2.y+0.0001f))
                ||(d1.y>d2.y && (py>d1.y+0.0001f||py<d2.y-0.0001f))){
                b=false;   
            }
        }
        return b;
    }
    public static Vector2 intersect_pos(Vector2 p1,Vector2 p2,Vector2 d1,Vector2 d2){
        Vector2 rt=new Vector2(0f,0f);
        // Determinant of the two direction vectors; near zero means the infinite lines are
        // parallel, so the four endpoints are averaged instead. No segment range check is made
        // here.
        float at=(p1.y-p2.y)*(d2.x-d1.x)-(d1.y-d2.y)*(p2.x-p1.x);
        if(at>-0.0001f && at<0.0001f){
            //等价于正常情况rt.x∞
            rt=(p1+p2+d1+d2)/4f;
        }else{
            rt.x=((d1.x*d2.y-d2.x*d1.y)*(p2.x-p1.x)-(p1.x*p2.y-p2.x*p1.y)*(d2.x-d1.x))/at;
        
            // y is solved from whichever line is not vertical, trying d first, then p. Example: p
            // (0,0)-(2,2), d (0,2)-(2,0) give at=-8, x=1, vt=2, y=1.
            float vt=d2.x-d1.x;
            if(vt>-0.0001f && vt<0.0001f){
                vt=p2.x-p1.x;
                if(vt>-0.0001f && vt<0.0001f){
                    rt.y=(p1.y+p2.y+d1.y+d2.y)/4f;
                }else{
                    rt.y=((p2.y-p1.y)*rt.x-(p1.x*p2.y-p2.x*p1.y))/vt;
                }
            }else{
                rt.y=((d2.y-d1.y)*rt.x-(d1.x*d2.y-d2.x*d1.y))/vt;
            }
        }
        
        return rt;
    }
    
    
    
    public static Vector2 ppos(Vector2 kp){
        return new Vector2(20*world.y2xk*kp.x-(world.y2xk-1)*10,30*kp.y);
    }
    
    /// <summary>
    /// Walks the polyline from vertex svi and returns the point lp along it. If lp is longer than
    /// the rest of the line, the last vertex is returned. Example: (0,0),(3,0),(3,4) with lp=5 uses
    /// up 3 on the first edge, then goes 2 of 4 up the second, giving (3,2).
    /// </summary>
    public static Vector2 line_position(float lp,int svi,Vector2[] vc){
		bool bbb=false;
		Vector2 aa;
      	Vector2 p=vc[svi];
      	
		for(int va=svi;va<vc.Length-1 && bbb==false;va++){
          	aa=p;
          	p=vc[va+1];
          	Vector2 dp=p-aa;
          	float l=dp.magnitude;
          	if(lp<l){
              	p=aa+dp*(lp/l);
              	bbb=true;
          	}else{
              	lp-=l;
          	}
      	}
      	return p;
    }
    
    /// <summary>
    /// 当pt垂直投影在p0-p1线上时，其在线上的百分比；
    /// </summary>
    /// <param name='pt'>
    /// Pt.
    /// </param>
    /// <param name='p0'>
    /// P0.
    /// </param>
    /// <param name='p1'>
    /// P1.
    /// </param>
    public static float dot_pos_k(Vector2 pt,Vector2 p0,Vector2 p1){
        float r=0;
        Vector2 d0=p1-p0;
        // The ratio is measured along the segment's dominant axis only. A segment under 0.001 on
        // both axes gives 0. Example: p0 (0,0), p1 (10,2), pt (5,7) gives 0.5.
        Vector2 d1=new Vector2(Mathf.Abs(d0.x),Mathf.Abs(d0.y));
        if(d1.x>d1.y&&d1.x>0.001f){
            r=(pt.x-p0.x)/d0.x;
        }else if(d1.y>0.001f){
            r=(pt.y-p0.y)/d0.y;
        }
        return r;
    }
    
    /// <summary>
    /// input: 0-(1+sh) output:-1-1;当sh=0.5时,算法127.5-0
    /// </summary>
    public static float vl_sh(float vl,float sh){
        float v;
        // Below sh: vl=0.25, sh=0.5 gives 1.25/1.5-1 ≈ -0.167. Above: vl=0.75 gives 0.5 and vl=1
        // gives 1. Equal values return 0, which also avoids a zero divisor when sh is 1.
        if(vl<sh){
            v=((1+vl)/(1+sh)-1);
        }else if(vl>sh){
            v=(vl-sh)/(1-sh);
        }else{//for sh=1 or 0
            v=0;
        }
        return v;
    }
    
    /// <summary>
    /// input: 0-1 output:0-1;
    /// </summary>
    public static float vl_sh01(float vl,float sh){
        float v;
        // Maps [0,sh] to [0,0.5] and [sh,1] to [0,5,1]. Example: sh=0.2, vl=0.1 gives 0.25 and
        // vl=0.6 gives 0.75.
        if(vl<sh){
            v=(vl/sh)*0.5f;
        }else if(vl>sh){
            v=((vl-sh)/(1-sh))*0.5f+0.5f;
        }else{//for sh=1 or 0
            v=0.5f;
        }
        return v;
    }
    
    /// <summary>
    /// 固定幅度算法；
    /// </summary>
    public static float a_ler5(float a0,float a1){
        // Unwraps a1 to within π of a0 so the midpoint follows the shorter arc. Example: a0=2.8,
        // a1=-3 becomes 3.283, and the mean is 3.04 rather than -0.1.
        while(a1-a0>Mathf.PI){
            a1-=Mathf.PI*2;
        }
        while(a1-a0<-Mathf.PI){
            a1+=Mathf.PI*2;
        }
        float a=a0*0.5f+a1*0.5f;
        while(a>Mathf.PI){
            a-=Mathf.PI*2;
        }
        while(a<-Mathf.PI){
            a+=Mathf.PI*2;
        }
        return a;        
    }
    /// <summary>
    /// 两角度插值；
    /// </summary>
    public static float a_ler(float a0,float a1,float lp){
        // Same unwrapping as a_ler5. lp=0 yields a0 and lp=1 yields a1, both wrapped into [-π, π].
        while(a1-a0>Mathf.PI){
            a1-=Mathf.PI*2;
        }
        while(a1-a0<-Mathf.PI){
            a1+=Mathf.PI*2;
        }
        return a_norm(a0*(1-lp)+a1*lp);
    }
    /// <summary>
    /// 1条边的角度系数；
    /// </summary>
    public static float a_norm(float ang){
        // Loops, so any number of whole turns is removed; ±π itself is left unchanged.
        while(ang<-Mathf.PI){
            ang+=Mathf.PI*2;
        }
        while(ang>Mathf.PI){
            ang-=Mathf.PI*2;
        }
        return ang;
    }
    
    public static Vector3[] vc22vc3(Vector2[] vc2){
        Vector3[] vc3=new Vector3[vc2.Length];
        for(int v=0;v<vc2.Length;v++){
            // The implicit Vector2-to-Vector3 conversion sets z to 0.
            vc3[v]=vc2[v];
        }
        return vc3;
    }
    
    public static Vector2 vrot(Vector2 v,float an){
        // cos(an+π/2) = -sin(an) and sin(an+π/2) = cos(an), so this is the standard
        // counterclockwise rotation by an radians.
        return new Vector2(v.x*Mathf.Cos(an)+v.y*Mathf.Cos(an+Mathf.PI/2),v.x*Mathf.Sin(an)+v.y*Mathf.Sin(an+Mathf.PI/2));   
    }
    
    public static Vector2 vrot_cw90(Vector2 v){
        return new Vector2(v.y,-v.x);
    }
    
    public static Vector2 vrot_ccw90(Vector2 v){
        return new Vector2(-v.y,v.x);
    }
    
    public static Rect lrbt(Vector2[] vcn){
        int c=vcn.Length;
        // The ±999 seeds bound the result. For example, if every x is above 999 the left edge
        // stays 999. An empty array gives width and height of -1998. The rect's y is the smallest
        // y, and its height reaches the largest.
        float l=999,r=-999,t=999,b=-999;
        for(int a=0;a<c;a++){
            if(vcn[a].x<l){
                l=vcn[a].x;
            }
            if(vcn[a].x>r){
                r=vcn[a].x;
            }
            if(vcn[a].y<t){
                t=vcn[a].y;
            }
            if(vcn[a].y>b){
                b=vcn[a].y;
            }
        }
        return new Rect(l,t,r-l,b-t);      
    }
    
    /// <summary>
    /// 求点集的最大值；
    /// </summary>
    public static float maxl(Vector2[] vcn){
        int c=vcn.Length;
        // Largest distance from the origin; an empty array gives 0.
        float r=0;
        for(int a=0;a<c;a++){
            float lv=vcn[a].magnitude;
            if(lv>r){
                r=lv;
            }
        }
        return r;      
    }

    
    /// <summary>
    /// 判定是否在矩形内，ap为矩形的轴心，an为矩形的角度；
    /// </summary>
    public static bool is_dot_inarect(Vector2 pt,Rect rc,Vector2 ap,float an){
        // Rotates pt by -an about ap into the rectangle's unrotated frame. The comparisons are
        // strict, so points exactly on an edge count as outside.
        pt=ap+vrot(pt-ap,-an);
        return pt.x>rc.x && pt.y>rc.y && pt.x<rc.x+rc.width && pt.y<rc.y+rc.height;
    }
    
    /// <summary>
    /// 判定是否在点集的点mlen距离内，在点集内时亦为true
    /// </summary>
    public static bool is_dot_inlines(Vector2 pt,Vector2[] vcn,float mlen){
        // The points form a closed outline: the last point links back to the first. For each edge,
        // dy is pt's perpendicular distance and dx its position along the edge. Beyond either end,
        // the distance to that endpoint is used instead. The loop stops at the first edge within
        // mlen; an empty array returns false.
        int c=vcn.Length;
        bool b=false;
        for(int a=0;a<c && !b;a++){
            Vector2 p0=vcn[a];
            Vector2 p1=vcn[(a+1)%c];
            Vector2 v0=pt-p0;
            Vector2 v1=p1-p0;
            float an=Mathf.Atan2(v1.y,v1.x)-Mathf.Atan2(v0.y,v0.x);
            float dy=v0.magnitude*Mathf.Sin(an);
            if(Mathf.Abs(dy)<mlen){
                float dx=v0.magnitude*Mathf.Cos(an);
                if(dx<0){
                    if(v0.magnitude<mlen){
                        b=true;
                    }
                }else if(dx>v1.magnitude){
                    if((pt-p1).magnitude<mlen){
                        b=true;
                    }
                }else{
                    b=true;
                }
            }
        }
        return b;
    }
    
    /// <summary>
    /// 判断三点的顺序是否是逆序（从0到1到2）
    /// </summary>
    /// <param name="p0"></param>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    public static bool test_dtol_dir(Vector2 p0, Vector2 p1, Vector2 p2) { 
         // 2D cross product of (p1-p0) and (p2-p1). Collinear points return true. Example:
         // (0,0),(1,0),(1,1) gives 1, so false.
         return (((p1.x - p0.x) * (p2.y - p1.y) - (p2.x - p1.x) * (p1.y - p0.y)) <= 0); 
    } 
    
    public static void calculate_tangents(Mesh theMesh){
		int vertexCount=theMesh.vertexCount;
		Vector3[] vertex=theMesh.vertices;
		Vector3[] normal = theMesh.normals;
		Vector2[] texcoord = theMesh.uv;
		int[] triangle = theMesh.triangles;
		// Each triangle adds its UV-derived s and t directions to its three vertices. Shared
		// vertices therefore average over their faces. normals and uv must be as long as vertices.
		float triangleCount=triangle.Length/3;
		Vector4[] tangent = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		int tri = 0;
		for(int i=0;i<triangleCount;i++){
			int i1 = triangle[tri];
			int i2 = triangle[tri+1];
			int i3 = triangle[tri+2];
			
			Vector3 v1 = vertex[i1];
			Vector3 v2 = vertex[i2];
			Vector3 v3 = vertex[i3];
			
			Vector2 w1 = texcoord[i1];
			Vector2 w2 = texcoord[i2];
			Vector2 w3 = texcoord[i3];
			
			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;
			
			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			
			float r = 1.0f / (s1 * t2 - s2 * t1);
			
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r,(t2 * y1 - t1 * y2) * r,(t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r,(s1 * y2 - s2 * y1) * r,(s1 * z2 - s2 * z1) * r);
			
			tan1[i1]+=sdir;
			tan1[i2]+=sdir;
			tan1[i3]+=sdir;
			
			tan2[i1]+=tdir;
			tan2[i2]+=tdir;
			tan2[i3]+=tdir;
			
			tri+=3;
		}
		
		for(int i=0;i<vertexCount;i++){
			Vector3 n=normal[i];
			Vector3 t=tan1[i];
			Vector3 tn=n;
			
			// Normalizes the normal and makes the tangent orthogonal to it. w is -1 when the
			// accumulated t direction opposes cross(normal, tangent), which records mirrored UVs.
			Vector3.OrthoNormalize(ref tn, ref t);
			tangent[i].x=t.x;
			tangent[i].y=t.y;
			tangent[i].z=t.z;         
			tangent[i].w = Vector3.Dot(Vector3.Cross(tn,t), tan2[i]) < 0.0f ? -1.0f : 1.0f;
		}
		theMesh.tangents=tangent;
    }
    
    public static double color_hue(double P, double Q, double h){ 
        // Wraps h into [0,1] once, then builds a trapezoid: a ramp from P to Q over the first
        // sixth, Q up to one half, a ramp back down until two thirds, then P.
        if (h < 0.0) h += 1.0; 
        if (h > 1.0) h -= 1.0;  
        if (6.0 * h < 1) return P + (Q - P) * h * 6.0;  
        if (2 * h < 1) return Q; 
        if (3 * h < 2) return P + (Q - P) * ((2.0f / 3.0f) - h) * 6.0; 
        return P; 
    }
    
    /// <summary>
    /// h, s and l are in [0,1]. Example: h=0, s=1, l=0.5 gives q=1 and p=0, so the colour is about
    /// (1,0,0).
    /// </summary>
    public static Color HSL2RGB(double h,double s,double l){
    	double r,g,b;
        if (s == 0) {
            r = g = b = l; // achromatic
        }else{
            double q;
            if (l< 0.5){
                q = l * (1 + s);
            }else{
                q = l + s - l*s;
            }

            double p = 2 * l - q;
            r = color_hue(p, q, h + (1.0f/3.0f));
            g = color_hue(p, q, h);
            b = color_hue(p, q, h - (1.0f/3.0f));
        }
        return new Color((float)r,(float)g,(float)b,1);
    } 
}
