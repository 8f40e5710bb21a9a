/*
 * Builds a camera-facing quad mesh for a unit: a party-tinted background, an HP bar, a stack
 * digit, a level badge, a type icon and a row of armor pips counted from the map armor at the
 * unit's position. SetUnit copies the unit's state into the public fields and builds the mesh.
 * Once per second, Update destroys the icon if the unit is gone or dead, and it rebuilds the mesh
 * only when condition, count, party or map armor changed. Every frame the icon eases toward a
 * point above the unit and faces the camera. When zoom changes, Update picks a new scale and
 * height.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon_Floating_New : MonoBehaviour
{
	private Unit unit;
	private float time;
	/// <summary>
	/// Starting at -1 makes the first Update apply a layout unless the camera zoom is also -1.
	/// </summary>
	private float zoom = -1;
	/// <summary>
	/// Height above the unit that the icon follows; the zoom branch sets it.
	/// </summary>
	private float y = 0.5f;
	
	private Vector3[] vertices;
    private Color[] colors;
    private Vector2[] uv;
    private Vector2[] uv2;
    private int[] triangles;
	
    public int index;
	public int race;
	
	/// <summary>
	/// These fields hold the state the mesh was last built from; without a unit, BuildMesh draws
	/// from them as they stand and tints with color.
	/// </summary>
	public int counter = 1;
	public int level = 1;
	public float hp = 1;
	public Color color;
    public eParty party;
    public bool hero;
    public float armorMap;
	
    private Mesh mesh;

	public void Awake()
	{
		time = Time.time + 1;
	}
	
	public void OnEnable()
    {
        if (unit)
            transform.position = unit.transform.position + Vector3.up * y;
    }
	
	public void Update()
	{
		// The death check runs only on the once-per-second tick, before the rebuild check below
		// resets time.
		if (time < Time.time && (!unit || (unit && !unit.IsAlive())))
            Destroy(gameObject);
        
		if (time < Time.time && unit)
		{
			time = Time.time + 1;
            // Condition is compared as an exact float, so any change at all triggers a rebuild.
            if (hp !=  unit.GetCondition() || counter != unit.count || party != unit.party || armorMap != Map.GetArmor(unit.pos))
                BuildMesh();
		}
        
		if (unit)
			transform.position = Vector3.Lerp(transform.position, unit.transform.position + Vector3.up * y, Time.deltaTime * 3);
		transform.rotation = CameraMove.t.rotation;
		if (CameraMove.zoom != zoom)
		{
			zoom = CameraMove.zoom;
			if (MUI_data.Get(eCheck.HighResFX)) 
			{
				transform.localScale = new Vector3(1,1,1) * 2;
				y = 0.5f;
			}
			else if (zoom < 0.7f)
			{
				transform.localScale = new Vector3(1,1,1) * 1.2f;
				y = 2;
			}
			else 
			{
				transform.localScale = new Vector3(1,1,1) * 2;
				y = 0.5f;
			}
			
			// Simple units override the chosen height with 0.4.
			if (unit && unit.simple) y = 0.4f;
		}
	}
	
	public void SetUnit(Unit u)
	{
		unit = u;
        BuildMesh();
		time = Time.time + 1;
	}
	
    public void BuildMesh()
    {
        //COLOR
        Color col;
        if (unit)
        {
            armorMap = Map.GetArmor(unit.pos);
            race = (int)unit.race;
            counter = unit.count;
            // Upgrade value 1 maps to level 0, the first of eight columns the level badge reads at
            // level/8.
            level = unit.upgradeVal - 1;
            hp = unit.GetCondition();
            index = unit.iconIndex;
            party = unit.party;
            hero = unit.hero;
            
            // Party colour comes first; player units that can do nothing are then greyed.
            col = Party.GetIconColor((int)unit.party, unit.hero);
            if (unit.party == eParty.player)
            {
                if (!unit.CanDoSomething())
                    col = new Color(0.6f, 0.6f, 0.6f, 1);
            }
        }
        else
            col = color;
        
        // Each full 10 of map armor adds one pip quad, e.g. armor 25 gives n 2, 28 vertices and 42
        // triangle indices for 7 quads.
        int n = (int)(armorMap / 10);
        int q = 20 + n * 4;
        
        
        vertices = new Vector3[q];
        colors = new Color[q];
        uv = new Vector2[q];
        uv2 = new Vector2[q];
        triangles = new int[30 + n * 6];
        float dx = 0.15f;
        
        Vector4 mp = new Vector4(-1, 1, 1, -1); //MAIN_POSITION
        // The HP bar grows right from -0.7 by 1.4 times hp, so hp 0.5 ends at x 0.
        Vector4 mh = new Vector4(-0.7f, 0.94f, -0.7f + hp * 1.4f, 0.77f); //main_HP
        Vector4 mc = new Vector4(-0.92f, 0.62f, -0.54f, 0.24f); //main_COUNTER
        Vector4 ml = new Vector4(0.53f, 0.63f, 0.93f, 0.23f); //main_LEVEL
        Vector4 mr = new Vector4(-0.6f, 0.4f, 0.6f, -0.8f); //main_RACE
        // Pips are 2*dx wide, and offs shifts the row so it centres on x 0; with n 2, the pips
        // span -0.3 to 0 and 0 to 0.3.
        float offs = (n - 1) * dx;
        
        Vector4 md = new Vector4(-dx - offs, 1.35f, dx - offs, 0.96f); //main_DAMAGE
        float dz = -0.02f;
        
        // index picks a cell in a 4-column by 8-row uv2 grid, e.g. 5 gives x 0.25 and a top edge
        // of 0.875.
        float mrx = (index % 4) * (1.0f / 4f);
        float mry = 1 - (index / 4) * (1.0f / 8f);
        float mrh;
        // Heroes use the right half of the background texture; each race moves down one
        // quarter-height row.
        if (hero) mrh = 0.5f; else mrh = 0;
        
        vertices[0] = new Vector3(mp.x, mp.y, 0); colors[0] = col; uv[0] = new Vector2(mrh, 1 - race * 0.25f); uv2[0] = new Vector2(0, 0.125f);
        vertices[1] = new Vector3(mp.z, mp.y, 0); colors[1] = col; uv[1] = new Vector2(mrh + 0.25f, 1 - race * 0.25f); uv2[1] = new Vector2(0.0625f, 0.125f);
        vertices[2] = new Vector3(mp.x, mp.w, 0); colors[2] = col; uv[2] = new Vector2(mrh, 0.75f - race * 0.25f); uv2[2] = new Vector2(0, 0.0625f);
        vertices[3] = new Vector3(mp.z, mp.w, 0); colors[3] = col; uv[3] = new Vector2(mrh + 0.25f, 0.75f - race * 0.25f); uv2[3] = new Vector2(0.0625f, 0.0625f);
        
        // Overlay quads sample a tiny 0.01 patch through uv, and uv2 chooses the atlas cell; dz
        // pushes them slightly in front of the background.
        vertices[4] = new Vector3(mh.x, mh.y, dz); uv[4] = new Vector2(0.0f, 0.01f); uv2[4] = new Vector2(0.75f, 0.125f);
        vertices[5] = new Vector3(mh.z, mh.y, dz); uv[5] = new Vector2(0.01f, 0.01f); uv2[5] = new Vector2(1.0f, 0.125f);
        vertices[6] = new Vector3(mh.x, mh.w, dz); uv[6] = new Vector2(0.0f, 0.0f); uv2[6] = new Vector2(0.75f, 0.0625f);
        vertices[7] = new Vector3(mh.z, mh.w, dz); uv[7] = new Vector2(0.01f, 0.0f); uv2[7] = new Vector2(1.0f, 0.0625f);
        // Above 0.7 is green and below 0.3 is red; exactly 0.3 or 0.7 falls to amber.
        if (hp > 0.7f) col = new Color(90, 221, 0, 255) / 255;
        else if (hp < 0.3f) col = new Color(230, 0, 0, 255) / 255;
        else col = new Color(230, 180, 0, 255) / 255;
        colors[4] = col; colors[5] = col; colors[6] = col; colors[7] = col;
        
        // The stack digit reads one of ten 0.1-wide columns, so counter 3 uses 0.3 to 0.4.
        vertices[ 8] = new Vector3(mc.x, mc.y, dz); uv[ 8] = new Vector2(0.0f, 0.01f); uv2[ 8] = new Vector2(counter * 0.1f, 0.0625f);
        vertices[ 9] = new Vector3(mc.z, mc.y, dz); uv[ 9] = new Vector2(0.01f, 0.01f); uv2[ 9] = new Vector2((counter+1) * 0.1f, 0.0625f);
        vertices[10] = new Vector3(mc.x, mc.w, dz); uv[10] = new Vector2(0.0f, 0.0f); uv2[10] = new Vector2(counter * 0.1f, 0.0f);
        vertices[11] = new Vector3(mc.z, mc.w, dz); uv[11] = new Vector2(0.01f, 0.0f); uv2[11] = new Vector2((counter+1) * 0.1f, 0.0f);
        int i;
        // Counter, level and type quads get white vertex colour.
        for (i = 8; i < 20; i++) colors[i] = Color.white;
        
        vertices[12] = new Vector3(ml.x, ml.y, dz); uv[12] = new Vector2(0.0f, 0.01f); uv2[12] = new Vector2((level/8f), 0.125f);
        vertices[13] = new Vector3(ml.z, ml.y, dz); uv[13] = new Vector2(0.01f, 0.01f); uv2[13] = new Vector2((level+1)/8f, 0.125f);
        vertices[14] = new Vector3(ml.x, ml.w, dz); uv[14] = new Vector2(0.0f, 0.0f); uv2[14] = new Vector2((level/8f), 0.0625f);
        vertices[15] = new Vector3(ml.z, ml.w, dz); uv[15] = new Vector2(0.01f, 0.0f); uv2[15] = new Vector2((level+1)/8f, 0.0625f);
        
        vertices[16] = new Vector3(mr.x, mr.y, dz); uv[16] = new Vector2(0.0f, 0.01f); uv2[16] = new Vector2(mrx, mry);
        vertices[17] = new Vector3(mr.z, mr.y, dz); uv[17] = new Vector2(0.01f, 0.01f); uv2[17] = new Vector2(mrx+0.25f, mry);
        vertices[18] = new Vector3(mr.x, mr.w, dz); uv[18] = new Vector2(0.0f, 0.0f); uv2[18] = new Vector2(mrx, mry-0.125f);
        vertices[19] = new Vector3(mr.z, mr.w, dz); uv[19] = new Vector2(0.01f, 0.0f); uv2[19] = new Vector2(mrx+0.25f, mry-0.125f);
        // col is reused as a light green tint for the pips.
        col.a = 1;
        col.r = 0.6f;
        col.g = 1;
        col.b = 0.4f;
        for (i = 20; i < 20+(n*4); i++) colors[i] = col;
        
        
        // Pip k starts k*2*dx to the right of the first pip.
        for (i = 0; i < n*4; i+=4)
        {
            vertices[20+i] = new Vector3(md.x+(i/4)*2*dx, md.y, dz); uv[20+i] = new Vector2(0.0f, 0.01f); uv2[20+i] = new Vector2(0.625f, 0.125f);
            vertices[21+i] = new Vector3(md.z+(i/4)*2*dx, md.y, dz); uv[21+i] = new Vector2(0.01f, 0.01f); uv2[21+i] = new Vector2(0.75f, 0.125f);
            vertices[22+i] = new Vector3(md.x+(i/4)*2*dx, md.w, dz); uv[22+i] = new Vector2(0.0f, 0.0f); uv2[22+i] = new Vector2(0.625f, 0.0625f);
            vertices[23+i] = new Vector3(md.z+(i/4)*2*dx, md.w, dz); uv[23+i] = new Vector2(0.01f, 0.0f); uv2[23+i] = new Vector2(0.75f, 0.0625f);
        }
        
        int t = 0;
        // Every quad stores corners in the order top-left, top-right, bottom-left, bottom-right
        // and becomes two triangles; t advances 6 per quad to fill 30+6n slots.
        for (i = 0; i < 20+(n*4); i+=4)
        {
            triangles[0+t] = i+0; triangles[1+t] = i+1; triangles[2+t] = i+2;
            triangles[3+t] = i+2; triangles[4+t] = i+1; triangles[5+t] = i+3;
            t+=6;
        }
        
        UpdateMesh();
    }
	
    void UpdateMesh()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter == null) Debug.LogError("MeshFilter not found!");
        else
        {
            // A new Mesh is created only while the cached field is null; later rebuilds clear and
            // refill the same shared mesh.
            if (mesh == null) filter.mesh = new Mesh();
            mesh = filter.sharedMesh;
            // Clearing first keeps old triangle indices from pointing past a shorter new vertex
            // array.
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.colors = colors;
            mesh.uv = uv;
            mesh.uv2 = uv2;

            mesh.triangles = triangles;

            // Bounds are set to a fixed 2-unit cube around the local origin instead of being
            // computed from the vertices.
            mesh.bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(2, 2, 2));
            mesh.RecalculateNormals();
        }
    }
}
