/*
 * Provides polygon-outline helpers, a buffered immediate-mode line drawer, and a material
 * parameter record. VectorIndex ties a point to its position in a source list, and
 * PolySegment.GetPolySegment walks a closed point loop, merging straight runs into single
 * segments; PolygonData bundles those results for one polygon. DrawLine keeps two static line
 * buffers, filled by Set and Add, and Draw emits both in one GL.LINES batch without emptying them,
 * so lines persist until Clear or ClearAdd. MaterialParams turns key/value lists into typed
 * dictionaries, merges same-named records with later values winning, and reduces a record to the
 * strings of its non-default values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore {
	public class VectorIndex {
		public Vector3 v;
		public int index;
		/// <summary>
		/// No constructor here sets angle, and Copy does not carry it, so copies always start at 0.
		/// </summary>
		public float angle;
		public int polyIndex;
		/// <summary>
		/// Each element is copied through Copy, so the result shares no VectorIndex objects with a;
		/// with reverse set, ret[0] is a[n-1] and ret[n-1] is a[0].
		/// </summary>
		public static VectorIndex[] ArrayCopy(VectorIndex[] a,bool reverse) {
			VectorIndex[] ret=new VectorIndex[a.Length];
			int i;
			if (reverse) {
				i=0;
				for (int j=(a.Length-1);j>=0;j--) {
					ret[i]=a[j].Copy();
					i++;
				}
			} else {
				i=0;
				for (int j=0;j<a.Length;j++) {
					ret[i]=a[j].Copy();
					i++;
				}
			}
			return ret;
		}
		public VectorIndex Copy() {
			return new VectorIndex(v,index,polyIndex);
		}
		public VectorIndex(Vector3 v,int index,int polyIndex) {
			this.v=v;
			this.index=index;
			this.polyIndex=polyIndex;
		}
		/// <summary>
		/// This overload leaves polyIndex at 0.
		/// </summary>
		public VectorIndex(Vector3 v,int index) {
			this.v=v;
			this.index=index;
		}
		/// <summary>
		/// Returns a new object holding the lowest-y point and its index, not the list element
		/// itself; ties keep the first, polyIndex is not carried, and an empty list gives an
		/// infinite vector with index -1.
		/// </summary>
		public static VectorIndex Min(List<VectorIndex> vis) {
			VectorIndex min=new VectorIndex(Vector3.one*float.PositiveInfinity,-1);
			foreach (var key in vis) {
				if ((key.v.y<min.v.y)) {
					min.v=key.v;
					min.index=key.index;
				}
			}
			return min;
		}
		public static Vector3[] GetVectorArr(List<VectorIndex> vis) {
			List<Vector3> v3=new List<Vector3>();
			foreach (var d in vis) {
				v3.Add(d.v);
			}
			return v3.ToArray();
		}
		/// <summary>
		/// Compares only index, so points from different polygons with the same position in their
		/// lists count as matches.
		/// </summary>
		public static bool IsContainIndex(int index,List<VectorIndex> vis) {
			foreach (var v in vis) {
				if ((index==v.index)) {
					return true;
				}
			}
			return false;
		}
		public static List<Vector3> GetVertexList(List<VectorIndex> vis) {
			List<Vector3> v3=new List<Vector3>();
			foreach (var d in vis) {
				v3.Add(d.v);
			}
			return v3;
		}
		public static List<Vector3> GetVertexList(VectorIndex[] vis) {
			List<Vector3> v3=new List<Vector3>();
			foreach (var d in vis) {
				v3.Add(d.v);
			}
			return v3;
		}
	}
	public class PolySegment {
		public VectorIndex p0;
		public VectorIndex p1;
		public float angle;
		public float length;
		public PolySegment(VectorIndex p0,VectorIndex p1,float angle) {
			this.p0=p0;
			this.p1=p1;
			this.angle=angle;
			this.length=(p0.v-p1.v).magnitude;
		}
		/// <summary>
		/// This overload leaves angle and length at 0.
		/// </summary>
		public PolySegment(VectorIndex p0, VectorIndex p1) {
			this.p0=p0;
			this.p1=p1;
		}
		/// <summary>
		/// Takes each segment's start point, so a closed chain yields each corner once.
		/// </summary>
		public static List<Vector3> GetVertixList(List<PolySegment> seg) {
			List<Vector3> vs=new List<Vector3>();
			foreach (var p0 in seg) {
				vs.Add(p0.p0.v);
			}
			return vs;
		}
		/// <summary>
		/// Connection is judged by index alone, not position; a-then-b is tried first, and null
		/// means neither end meets.
		/// </summary>
		public static PolySegment[] IsConnect(PolySegment a,PolySegment b) {
			if ((a.p1.index==b.p0.index)) {
				return new PolySegment[]{a,b};
			} else if ((b.p1.index==a.p0.index)) {
				return new PolySegment[]{b,a};
			}return null;
		}
		/// <summary>
		/// Each segment i→j gets the turn angle at its end point j, from the next two loop nodes. A
		/// zero angle means the following segment continues straight, so runs of zero-angle
		/// segments are merged up to and including the next segment that turns. vs must be
		/// non-empty, since an empty list reaches pss[-1] and throws.
		/// </summary>
		public static List<PolySegment> GetPolySegment(List<Vector3> vs,int id) {
			var vis=new List<VectorIndex>();
			for (int i=0;i<vs.Count;i++) {
				vis.Add(new VectorIndex(vs[i],i,id));
			}
			LoopData ld=new LoopData(vs.Count);
			ld.isLoop=true;
			List<PolySegment> pss=new List<PolySegment>();
			for (int i=0;i<ld.Length;i++) {
				int j=ld.NextNode(i);
				int k=ld.NextNode(j);
				var p0=vis[i];
				var p1=vis[j];
				var p2=vis[k];
				float angle=Vector3.Angle(p1.v-p0.v,p2.v-p1.v);
				
				pss.Add(new PolySegment(p0,p1,angle));
			}
			// Rotates trailing zero-angle segments to the front so the list ends on a turning
			// segment and no straight run is split across the wrap; max stops the loop after Count
			// moves when every angle is 0.
			int max=pss.Count;
			while (((pss[pss.Count-1].angle==0)&&(max>0))) {
				pss.Insert(0,pss[pss.Count-1]);
				pss.RemoveAt(pss.Count-1);
				max--;
			}
			
			// Example: A(0,0), M(1,0), B(2,0), C(2,2), D(0,2) gives angles AM 0, MB 90, BC 90, CD
			// 90, DA 90; AM and MB merge into AB, giving AB, BC, CD, DA. Only an exact 0 merges,
			// and an all-zero input returns an empty list.
			List<PolySegment> rs=new List<PolySegment>();
			int zeroCount=0;
			for (int i=0;i<pss.Count;i++) {
				if ((pss[i].angle==0)) {
					zeroCount++;
				} else if ((pss[i].angle!=0)) {
					// i0 is the first segment of the straight run ending at i; the merged length
					// is recomputed from its start and the end of segment i.
					int i0=i-zeroCount;
					int i1=i;
					var p0=pss[i0];
					var p1=pss[i1];
					rs.Add(new PolySegment(p0.p0,p1.p1,id));
					zeroCount=0;
				}
			}
			return rs;
		}
	}
	public class DrawLine {
		/// <summary>
		/// Added to the z of every vertex Draw emits, for both buffers.
		/// </summary>
		public static float zOffset=0;
		static Material lineMaterial;
		struct LineData {
			public Vector3 startPoint;
			public Vector3 endPoint;
			public Color color;
		}
		/// <summary>
		/// Filled by Set and emptied by Clear; kept apart from addDatas so each can be reset alone.
		/// </summary>
		static List<LineData> lineDatas;
		public static void Clear() {
			lineDatas=null;
		}

		public static void ClearMateria() {
			
		}
		public static void Set(Vector3 s, Vector3 e,Color color) {
			if ((lineDatas==null)) {
				lineDatas=new List<LineData>();
			}
			LineData ld=new LineData();
			ld.startPoint=s;
			ld.endPoint=e;
			ld.color=color;
			lineDatas.Add(ld);
		}
		public static void Draw() {
			// Nothing is drawn, and no material is created, until one of the buffers has been
			// started.
			if ((lineDatas!=null)||(addDatas!=null)) {
				CreateLineMaterial();
				lineMaterial.SetPass(0);
				
				GL.Begin (GL.LINES);
				
				if ((lineDatas!=null)) {
					LineData d;
					foreach (var l in lineDatas) {
						d=l;
						GL.Color(d.color);
						GL.Vertex3(d.startPoint.x, d.startPoint.y, d.startPoint.z + zOffset);
						GL.Vertex3(d.endPoint.x, d.endPoint.y, d.endPoint.z + zOffset);
					}
				}
				if ((addDatas!=null)) {
					LineData d;
					foreach (var l in addDatas) {
						d=l;
						GL.Color(d.color);
						GL.Vertex3(d.startPoint.x, d.startPoint.y, d.startPoint.z + zOffset);
						GL.Vertex3(d.endPoint.x, d.endPoint.y, d.endPoint.z + zOffset);
					}
				}
				GL.End();	
			}
		}
		/// <summary>
		/// Created once and reused; the inline shader blends by source alpha, writes no depth and
		/// culls nothing, and the hide flags keep it out of the hierarchy and out of scene saving.
		/// </summary>
		static void CreateLineMaterial() {
			if (!lineMaterial) {
				lineMaterial = new Material ("Shader \"Lines/Colored Blended\" {" +
				                             "SubShader { Pass { " +
				                             "    Blend SrcAlpha OneMinusSrcAlpha " +
				                             "    ZWrite Off Cull Off Fog { Mode Off } " +
				                             "    BindChannels {" +
				                             "     Bind \"vertex\", vertex Bind \"color\", color }} } }");
				lineMaterial.hideFlags = HideFlags.HideAndDontSave;
				lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			}
		}

		public static void ClearAdd() {
			addDatas=null;
		}
		static List<LineData> addDatas;
		public static void Add(Vector3 s,Vector3 e,Color color) {
			if ((addDatas==null)) {
				addDatas=new List<LineData>();
			}
			LineData ld=new LineData();
			ld.startPoint=s;
			ld.endPoint=e;
			ld.color=color;
			addDatas.Add(ld);
		}
		/// <summary>
		/// Replaces the add buffer with the four edges of the axis-aligned box spanned by s and e,
		/// flattened to z=0. Despite their names, top and right hold max x and max y. Example:
		/// s=(3,1), e=(1,4) gives Rect(1,1,2,3), with corners ss=(1,1) and ee=(3,4).
		/// </summary>
		public static Rect DrawAddBox(Vector3 s,Vector3 e,Color color) {
			ClearAdd();
			addDatas=new List<LineData>();
			float top=Mathf.Max(s.x,e.x);
			float right=Mathf.Max(s.y,e.y);
			float left=Mathf.Min(s.x,e.x);
			float bottom=Mathf.Min(s.y,e.y);
			Rect rs=new Rect(left,bottom,top-left,right-bottom);
			
			s.z=0;
			e.z=0;
			var ss=new Vector3(e.x,s.y);
			var ee=new Vector3(s.x,e.y);
			
			DrawLine.Add(s,ss,color);
			DrawLine.Add(s,ee,color);
			
			DrawLine.Add(ss,e,color);
			DrawLine.Add(ee,e,color);
			return rs;
		}
		/// <summary>
		/// Replaces the whole Set buffer with the four edges of rect at depth z, with y running
		/// from rect.top down to rect.top - height.
		/// </summary>
		public static void DrawRect(Rect rect,float z,Color c) {
			Clear();
			Vector3 p0=new Vector3(rect.left,rect.top,z);
			Vector3 p1=new Vector3(rect.left+rect.width,rect.top,z);
			Vector3 p2=new Vector3(rect.left+rect.width,rect.top-rect.height,z);
			Vector3 p3=new Vector3(rect.left,rect.top-rect.height,z);
			Set(p0,p1,c);
			Set(p1,p2,c);
			Set(p2,p3,c);
			Set(p3,p0,c);
		}
	}
	public class MaterialParams {
		public string name;
		public string shader;
		public int index;
		public string sub;
		public bool isLoaded;
		public Dictionary<string, Color> colorParams;
		public Dictionary<string, float> floatParams;
		public Dictionary<string, Vector2> scaleParams;
		public Dictionary<string, string> texParams;
		/// <summary>
		/// Holds one false flag per texture key; the constructor fills it from texParams.
		/// </summary>
		public Dictionary<string, bool> isLoadeds;
		public string maturl;
		public string maturlName;
		public Material urlMaterial;
		public void Print() {
			string d="";
			d+="-------------------------";
			d+="name="+name;
			d+=";shader="+shader;
			d+=";index="+index;
			d+=";sub="+sub;
			d+=";maturl="+maturl;
			d+=";maturlName="+maturlName;
			d+=";urlMaterial"+urlMaterial;
			if ((colorParams!=null)) {
				foreach (var c in colorParams) {
					d+=";"+c.Key+"="+c.Value;
				}
			}
			if ((floatParams!=null)) {
				foreach (var c in floatParams) {
					d+=";"+c.Key+"="+c.Value;
				}
			}
			if ((scaleParams!=null)) {
				foreach (var c in scaleParams) {
					d+=";"+c.Key+"="+c.Value;
				}
			}
			if ((texParams!=null)) {
				foreach (var c in texParams) {
					d+=";"+c.Key+"="+c.Value;
				}
			}
			if ((isLoadeds!=null)) {
				foreach (var c in isLoadeds) {
					d+=";"+c.Key+"="+c.Value;
				}
			}
			d+="--------Print Material---------";
		}
		public MaterialParams(string name) {
			this.name=name;
		}
		public MaterialParams() {
			
		}
		/// <summary>
		/// Each known key takes the first value in its list, so every present list must be
		/// non-empty. A missing key becomes "" or index -1, the unset markers that
		/// MixMaterialParams and GetEffectiveParamString test. Typed parameters are parsed only
		/// when name is non-empty, and entries with empty values are skipped.
		/// </summary>
		public MaterialParams(Dictionary<string, List<string>> kv, List<string[]> matAttributeNames) {
			this.name=((kv.ContainsKey("name")==true)?kv["name"][0]:"");
			this.shader=((kv.ContainsKey("shader")==true)?kv["shader"][0]:"");
			this.sub=((kv.ContainsKey("sub")==true)?kv["sub"][0]:"");
			this.index=((kv.ContainsKey("index")==true)?(int)Utility.ParseInt(kv["index"][0]):-1);
			
			this.maturl=((kv.ContainsKey("maturl")==true)?kv["maturl"][0]:"");
			this.maturlName=((kv.ContainsKey("maturlName")==true)?kv["maturlName"][0]:"");
			if (name!="") {
				// Every entry, including name and shader, goes to MatchParam; keys that match no
				// category fall through its switch and are ignored.
				foreach (var d in kv) {
					string channel=d.Key;
					string val=d.Value[0];
					if (val!="") MatchParam(channel,val,matAttributeNames);
				}
			}
			if ((this.texParams!=null)) {
				this.isLoadeds=new Dictionary<string, bool>();
				foreach (var t in this.texParams) {
					this.isLoadeds.Add(t.Key,false);
				}
			}
		}
		void MatchParam(string k,string v, List<string[]> matAttributeNames) {
			string matchValue=null;
			int matchIndex=-1;
			Utility.FindAttribute(k,matAttributeNames,out matchValue,out matchIndex);
			
			// The category index picks the target: 0 color, 1 float, 2 Vector2 scale, 3 texture
			// string; any other index stores nothing.
			switch (matchIndex) {
				case 0:
					Color c=Utility.ParseColor(v);
					SetValue(ref colorParams,matchValue,c);
					break;
				case 1:
					float f=Utility.ParseFloat(v);
					SetValue(ref floatParams,matchValue,f);
					break;
				case 2:
					Vector2 s=Utility.ParseVector<Vector2>(v);
					SetValue(ref scaleParams,matchValue,s);
					break;
				case 3:
					SetValue(ref texParams,matchValue,v);
					break;
			}
		}
		/// <summary>
		/// Creates the dictionary on first use through ref, so the field itself is assigned; a
		/// repeated channel overwrites the earlier value.
		/// </summary>
		void SetValue<T>(ref Dictionary<string, T> ps, string channel, T v) {
			if ((ps==null)) ps=new Dictionary<string, T>();
			if ((ps.ContainsKey(channel))) ps[channel]=v;
			else ps.Add(channel,v);
		}
		/// <summary>
		/// m2 overrides m1. name and urlMaterial always come from m2, even when empty or null, and
		/// other strings and index fall back to m1 only when m2 holds "" or -1. isLoaded is not
		/// carried and stays false.
		/// </summary>
		public static MaterialParams MixMaterialParams(MaterialParams m1,MaterialParams m2) {
			MaterialParams ret=new MaterialParams();
			ret.name=m2.name;
			ret.shader=((m2.shader=="")?m1.shader:m2.shader);
			ret.sub=((m2.sub=="")?m1.sub:m2.sub);
			ret.index=((m2.index==-1)?m1.index:m2.index);
			
			ret.maturl=((m2.maturl=="")?m1.maturl:m2.maturl);
			ret.maturlName=((m2.maturlName=="")?m1.maturlName:m2.maturlName);
			ret.urlMaterial=m2.urlMaterial;
			
			if ((m1.colorParams!=null)||(m2.colorParams!=null)) {
				ret.colorParams=new Dictionary<string, Color>();
				ReplaceParams(ref ret.colorParams, m1.colorParams, m2.colorParams);
			}
			
			if ((m1.floatParams!=null)||(m2.floatParams!=null)) {
				ret.floatParams=new Dictionary<string, float>();
				ReplaceParams(ref ret.floatParams, m1.floatParams, m2.floatParams);
			}
			
			if ((m1.scaleParams!=null)||(m2.scaleParams!=null)) {
				ret.scaleParams=new Dictionary<string, Vector2>();
				ReplaceParams(ref ret.scaleParams, m1.scaleParams, m2.scaleParams);
			}
			
			if ((m1.texParams!=null)||(m2.texParams!=null)) {
				ret.texParams=new Dictionary<string, string>();
				ReplaceParams(ref ret.texParams, m1.texParams, m2.texParams);
			}
			
			if ((m1.isLoadeds!=null)||(m2.isLoadeds!=null)) {
				ret.isLoadeds=new Dictionary<string, bool>();
				ReplaceParams(ref ret.isLoadeds, m1.isLoadeds, m2.isLoadeds);
			}
			return ret;
		}
		/// <summary>
		/// Takes the union of keys, and m2's value wins per key. Example: m1 {a:1,b:2} with m2
		/// {b:5} gives {a:1,b:5}. A key in both is visited twice, which rewrites the same value.
		/// </summary>
		static void ReplaceParams<T>(ref Dictionary<string, T> m, Dictionary<string, T> m1, Dictionary<string, T> m2) {
			List<string> ks=new List<string>();
			if ((m1!=null)) ks.AddRange(m1.Keys);
			if ((m2!=null)) ks.AddRange(m2.Keys);
			if (ks.Count>0) {
				foreach (var d in ks) {
					if (!m.ContainsKey(d)) m.Add(d,default(T));
					m[d]=((m2!=null)&&(m2.ContainsKey(d)))?m2[d]:m1[d];
				}
			}
		}
		/// <summary>
		/// Groups entries by name and folds each group in list order, ms1 before ms2, so later
		/// entries override earlier ones. A name seen once is returned as the same instance, not a
		/// mixed copy.
		/// </summary>
		public static List<MaterialParams> GetMixMaterialParamList(List<MaterialParams> ms1,List<MaterialParams> ms2) {
			List<MaterialParams> all=new List<MaterialParams>();
			if ((ms1!=null)) all.AddRange(ms1);
			if ((ms2!=null)) all.AddRange(ms2);
			Dictionary<string,List<int>> indexDic=new Dictionary<string, List<int>>();
			for (int i=0;i<all.Count;i++) {
				string name=all[i].name;
				if (!indexDic.ContainsKey(name)) indexDic.Add(name,new List<int>());
				indexDic[name].Add(i);
			}
			
			List<MaterialParams> ret=new List<MaterialParams>();
			MaterialParams p;
			foreach (var kv in indexDic) {
				p=all[kv.Value[0]];
				if (kv.Value.Count>1) {
					for (int i=1;i<kv.Value.Count;i++) {
						p=MixMaterialParams(p,all[kv.Value[i]]);
					}
				}
				ret.Add(p);
			}
			return ret;
		}
		public static void PrintList(List<MaterialParams> list) {
			if ((list!=null)) {
				foreach (var d in list) {
					d.Print();
				}
			}
		}
		public static void PrintList(Dictionary<string,MaterialParams> dic) {
			if ((dic!=null)) {
				foreach (var d in dic) {
					d.Value.Print();
				}
			}
		}
		/// <summary>
		/// floatPrecision is the numeric format string given to ToString. Black colors, zero
		/// floats, zero vectors and empty texture names are left out. The result is null when name
		/// is empty or when nothing beyond name, shader, sub and index survives. Example: name
		/// "wall", shader "S" and gloss 0 give null; gloss 0.5 with "F2" gives name, shader and
		/// gloss="0.50". A key present in two categories makes Add throw.
		/// </summary>
		public static Dictionary<string, string> GetEffectiveParamString(MaterialParams mp,string floatPrecision) {
			Dictionary<string, string> ps=new Dictionary<string, string>();
			if ((mp.name=="")) return null;
			else {
				bool eff=false;
				ps.Add("name",mp.name);
				if ((mp.shader!="")) ps.Add("shader",mp.shader);
				if ((mp.sub!="")) ps.Add("sub",mp.sub);
				if ((mp.index!=-1)) ps.Add("index",mp.index.ToString());
				if ((mp.maturl!="")) {ps.Add("maturl",mp.maturl);eff=true;}
				if ((mp.maturlName!="")) {ps.Add("maturlName",mp.maturlName);eff=true;}
				if ((mp.colorParams!=null)) {
					foreach (var d in mp.colorParams) {
						if ((d.Value!=Color.black)) {
							ps.Add(d.Key,Utility.ColorToString(d.Value,floatPrecision));eff=true;
						}
					}
				}
				if ((mp.floatParams!=null)) {
					foreach (var d in mp.floatParams) {
						if ((d.Value!=0)) {
							ps.Add(d.Key,d.Value.ToString(floatPrecision));eff=true;
						}
					}
				}
				if ((mp.scaleParams!=null)) {
					foreach (var d in mp.scaleParams) {
						if ((d.Value!=Vector2.zero)) {
							ps.Add(d.Key,Utility.Vector2ToString(d.Value,floatPrecision));eff=true;
						}
					}
				}
				if ((mp.texParams!=null)) {
					foreach (var d in mp.texParams) {
						if ((d.Value!="")) {
							ps.Add(d.Key,d.Value);eff=true;
						}
					}
				}
				if (eff) return ps;
				else return null;
			}
		}
	}
	public class PolygonData {
		public List<Vector3> vs;
		public LoopData loop;
		public List<PolySegment> segments;
		public List<VectorIndex> vis;
		public int id;
		/// <summary>
		/// vis holds positions with polyIndex 0, while segments carry id; both use list positions
		/// as indices, so segment endpoints match vis entries by index.
		/// </summary>
		public PolygonData(List<Vector3> vs, int id) {
			this.vs=Utility.CopyVs(vs);
			this.loop=new LoopData(vs.Count);
			this.loop.isLoop=true;
			this.id=id;
			this.segments=PolySegment.GetPolySegment(vs,id);
			this.vis=new List<VectorIndex>();
			for (int i=0;i<vs.Count;i++) {
				vis.Add(new VectorIndex(vs[i],i));
			}
		}
	}
	/// <summary>
	/// The constructor sets neither segment, so both stay null until assigned.
	/// </summary>
	public class SegmentInterInfo {
		public PolySegment seg1;
		public PolySegment seg2;
		
		public SegmentInterInfo() {
			
		}
	}
}
