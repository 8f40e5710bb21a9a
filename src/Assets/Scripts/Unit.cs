/*
 * Runs one squad of up to nine soldiers on a hex map: its stats, its formation of soldier
 * characters, movement, attacks, damage, scroll effects and saving. Start may swap the unit for a
 * higher upgrade level, then registers it, creates its floating icon, waits several frames, and
 * turns per-soldier stats into pooled squad values before spawning soldiers and setting ready. HP
 * is pooled for the squad, and count is derived from the HP ratio, so losing HP removes soldiers.
 * Within a turn, NewTurn restores moveRange, Move spends it, and Attack or EndTurn sets endTurn.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Unit : MonoBehaviour {
	public eRace race;

	public eUpgrade upgrade;
	/// <summary>
	/// Level of the upgrade; Start uses it to pick the prefab path and compares it with the
	/// player's highest level for that upgrade.
	/// </summary>
	public int upgradeVal;
	public string uName = "Infantry";
	public string info = string.Empty;
	public Material icon;
	public int iconIndex;
	public Material portrait;

	public eUnitType type;
	public eParty party;

	/// <summary>
	/// Per-soldier value as set on the prefab; Start multiplies it by count, so afterwards it holds
	/// the pooled squad HP (100 with 9 soldiers becomes 900).
	/// </summary>
	public float HP = 100;
	public float attack = 30;
	/// <summary>
	/// Living soldiers. Start caps it at 9 and, for non-premium player units, at the team size; Hit
	/// lowers it as HP falls.
	/// </summary>
	public int count = 9;
	/// <summary>
	/// Movement points left this turn. Move deducts hex costs from it, a blocked hex sets it to 0,
	/// and Attack sets it to -100.
	/// </summary>
	public int moveRange = 4;
	/// <summary>
	/// Value NewTurn restores moveRange to; Start copies it from the already tripled moveRange.
	/// </summary>
	private int maxMoveRange = 4;
	public int attackRange = 1;
	public int attackRangeMin = 1;
	/// <summary>
	/// Cavalry charge multiplier built up in Move (+0.5 per qualifying step, capped at 2.5) and
	/// reset to 1 after each attack.
	/// </summary>
	float chargeMul = 1;
	/// <summary>
	/// Flat, normalized direction of the unit's last step; stays zero when it has not moved this
	/// turn.
	/// </summary>
	Vector3 chargeDir = Vector3.zero;
	public float armor;
	public int shield;
	public int viewRange = 20;
	/// <summary>
	/// Cube coordinates of the unit's hex, not a world position; converted with Map.Cube2World.
	/// </summary>
	public Vector3 pos;
	public GameObject prefab;
	public bool hero;
	/// <summary>
	/// Written to save field 1 and copied onto the replacement unit when Start swaps in a higher
	/// upgrade.
	/// </summary>
	public int missionID = -1;
	bool initialized = false;
	/// <summary>
	/// Pooled maximum HP; Join can raise it.
	/// </summary>
	float maxHP;
	float individualHP;
	/// <summary>
	/// Soldier count at full HP; Hit uses it with GetCondition to work out how many soldiers
	/// remain.
	/// </summary>
	int maxCount;
	/// <summary>
	/// Formation tables picked by Offset from the current count: offset_5 serves counts 4 and 5,
	/// offset_7 counts 6 and 7, offset_9 every count from 8 up.
	/// </summary>
	[NonSerialized]
	public static Vector3[] offset_2 = new Vector3[] {new Vector3(-2,0,0), new Vector3(2,0,0)};
	[NonSerialized]
	public static Vector3[] offset_3 = new Vector3[] {new Vector3(0.79f,0,1.22f), new Vector3(0.79f,0,-1.22f), new Vector3(-1.5f,0,0)};
	[NonSerialized]
	public static Vector3[] offset_5 = new Vector3[] {new Vector3(-2,-1,0), new Vector3(2,-1,0), new Vector3(0,-1,-2), new Vector3(0,-1,2), Vector3.zero};
	[NonSerialized]
	public static Vector3[] offset_7 = new Vector3[] {new Vector3(0.79f,0,1.22f),new Vector3(0.79f,0,-1.22f),new Vector3(-1.5f,0,0), new Vector3(-0.79f,0,-1.22f), new Vector3(-0.79f,0,1.22f),new Vector3(1.5f,0,0), Vector3.zero};
	[NonSerialized]
	public static Vector3[] offset_9 = new Vector3[] {Vector3.zero, new Vector3(-1.8f,0,0), new Vector3(1.5f,0,1.5f), new Vector3(1.5f,0,-1.5f), new Vector3(-1.5f,0,-1.5f), new Vector3(0,0,1.8f), new Vector3(1.8f,0,0), new Vector3(-1.5f,0,1.5f), new Vector3(0,0,-1.8f)};
	/// <summary>
	/// Nine slots. Slots below count hold living soldiers, and slots from count up to maxCount hold
	/// soldiers that died, whose bodies ShowBodies toggles.
	/// </summary>
	AnimatedCharacter[] soldier;
	GameObject floatingIcon;
	bool endTurn = false;
	/// <summary>
	/// Awake resets this to -1 during Instantiate and LoadFromString sets it right after, so Start
	/// can find a loaded HP. Only a value above zero replaces the pooled HP.
	/// </summary>
	[NonSerialized] public float HPfromLoad = -1;
	/// <summary>
	/// Becomes true only on the last line of Start, after every setup frame has passed.
	/// </summary>
	bool ready = false;
	/// <summary>
	/// May hold null holes; AddScroll fills holes before growing the array by one.
	/// </summary>
	Scroll[] scrolls;
	[NonSerialized]
	static GameObject iconPrefab;
	public int voiceProfileNum = 1;
	/// <summary>
	/// Scroll placed on the target at the start of each Attack.
	/// </summary>
	public eScroll attackScroll = eScroll.none;
	public bool mortar;
	/// <summary>
	/// Simple units skip loading, soldier display and death animations.
	/// </summary>
	public bool simple = false;
	public int recruitPrice = 50;
	/// <summary>
	/// The text methods halve this with integer division when the cheapTeleport upgrade is active
	/// (15 becomes 7).
	/// </summary>
	public int teleportCost = 10;
	
	/// <summary>
	/// The icon is a separate object, so it has to follow the unit's active state by hand.
	/// </summary>
	public virtual void OnEnable(){
		if(floatingIcon!=null)
			floatingIcon.SetActive(true);
	}

	/// <summary>
	/// Soldiers live under their own parent object, not under the unit, so disabling the unit does
	/// not hide them by itself.
	/// </summary>
	public virtual void OnDisable(){
		if(floatingIcon!=null)
			floatingIcon.SetActive(false);
		if(soldiersVisible)
			HideSoldiers();
	}

	public virtual bool IsReady(){
		return ready;
	}
	bool visible = true;
	/// <summary>
	/// Besides hiding soldiers, the flag decides whether Move and Attack wait for animations;
	/// invisible units skip most waits.
	/// </summary>
	public virtual void SetVisible(bool b){
		visible = b;
		if(soldier!=null)
			foreach(AnimatedCharacter ch in soldier)
				if(ch!=null)
					ch.SetVisible(b);
	}

	public virtual bool IsVisible(){
		return visible;
	}
	public string prefabPath = string.Empty;
	public virtual void Awake () {
		HPfromLoad = -1;
	}

	public virtual System.Collections.IEnumerator Start() {
		// The resulting path goes into field 7 of the save string, and CreateUnitFromString loads
		// the prefab from it.
		if(upgrade!=eUpgrade.none)
			prefabPath = UnitLoader.GetPathByUpgrade(upgrade, upgradeVal);
		Team team = (Team)GetComponent(typeof(Team));
		GameObject go;
		// If the player owns a higher level of this upgrade, a unit of that level takes this one's
		// place with the same team, party and missionID. This object is destroyed before it
		// registers or spawns anything.
		if(party == eParty.player && upgrade!=eUpgrade.none){
			int maxLevel = Player.GetUpgrade(upgrade);
			if(maxLevel>upgradeVal){
				Unit unit = UnitLoader.FindUnitByUpgrade(upgrade, maxLevel);
				if(unit!=null){
					go = (GameObject)Instantiate(unit.gameObject, transform.position, transform.rotation);
					((Team)go.GetComponent(typeof(Team))).team = team.team;
					((Unit)go.GetComponent(typeof(Unit))).party = eParty.player;
					((Unit)go.GetComponent(typeof(Unit))).missionID = missionID;
					Destroy(gameObject);
					yield break;
				}
			}
		}
		// Only units that were not replaced get registered and an icon.
		UnitManager.Register(this);
		if(!iconPrefab)
			iconPrefab = Resources.Load("Units/Unit_Icon") as GameObject;
		floatingIcon = (GameObject)Instantiate(iconPrefab);
		floatingIcon.transform.position = transform.position;
		floatingIcon.SendMessage("SetUnit", this);
		
		// The remaining setup runs five frames later; IsReady stays false during this time.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		// An empty name falls back to a key built from the upgrade number, which is then
		// translated like any other name.
		if(uName == string.Empty){
			uName = "tUpgrade_" + (int)upgrade;
		}
		uName = Trl.Get(uName);
		// The unit's own mesh stays hidden; the spawned soldiers and the icon are what the player
		// sees.
		renderer.enabled = false;
		moveRange *= 3; // точка сборки умещается в гекс, так что можно двигаться на 3 клетки вместо одной
		maxMoveRange = moveRange;
		// Guarantees the unit can see at least as far as it can shoot.
		viewRange = Mathf.Max(viewRange, attackRange);
		// Records the hex and snaps the transform to that hex's center.
		pos = Map.World2Cube(transform.position);
		transform.position = Map.Cube2World(GetPos());
		if(count<1)
			Debug.LogError("Unit: count<1 " + gameObject.name);
		
		// Example: count 9, team size 6, HP 100 gives count 6, maxCount 6 and pooled HP 600. The
		// cap at 9 matches the size of the soldier array.
		bool premium = false;
		UParam uPar = Upgrades.GetParam((int)upgrade);
		if(uPar!=null)
			premium = uPar.premium;
		if(party == eParty.player && !premium)
			count = Mathf.Min(count, Player.GetTeamSize());
		count = Mathf.Min(count,9);
		maxCount = count;
		individualHP = HP;
		HP*=count;
		maxHP = HP;
		// Loaded HP sets the soldier count: HP 250 of 600 with maxCount 6 gives ceil(0.4167 * 6) =
		// 3.
		if(HPfromLoad>0){
			HP = HPfromLoad;
			count = (int)Mathf.Ceil(GetCondition()*maxCount);
		}
		// Re-snaps to the hex center, then lifts the unit one unit above the ground height.
		transform.position = Map.Cube2World(Map.World2Cube(transform.position));	
		float h = Map.GetH(transform.position)+1;
		transform.position = new Vector3(transform.position.x, h, transform.position.z);
		// Runs before the soldier array exists, so only the unit's facing is snapped here.
		FixAngle();
		// The map scale for the hex, which multiplies every formation offset.
		float spread = Map.Spread(transform.position);
		soldier = new AnimatedCharacter[9];
		GameObject soldierParent = new GameObject();
		soldierParent.name = gameObject.name + " Soldiers";
		// Each soldier is placed at its formation offset for the current count. They are grouped
		// under a new named object, not under the unit.
		for(int i=0; i<count; i++){
			go = (GameObject)Instantiate(prefab, transform.position + spread * Offset(i), transform.rotation);
			go.transform.parent = soldierParent.transform;
			soldier[i] = (AnimatedCharacter)go.GetComponent(typeof(AnimatedCharacter));
			// Only the first soldier keeps its footstep sounds.
			if(i>0)
				soldier[i].MuteSteps();
			// Each soldier gets its own Team component carrying the unit's team.
			if(team!=null)
				((Team)go.AddComponent(typeof(Team))).team = team.team;			
		}
		if(simple)
			HideSoldiers();
		SetupHex();
		initialized = true;
		UI_UnitsWindow.UpdateButtons();
		CameraMove.UpdateBoundaries();
		// After two more frames the unit checks its hex, updates what is shown for the current
		// zoom, and marks itself ready.
		yield return null;
		yield return null;
		eMapObject o = Map.Get(pos);
		if(o==eMapObject.noMoveNoShoot || o==eMapObject.noMove || o==eMapObject.house)
			Debug.LogError("unit on the rock " + pos);
		CheckVisibility();
		ready = true;
	}

	public virtual int GetHP(){
		return (int)HP;
	}
	
	/// <summary>
	/// Fields, joined by '@': HP, missionID, party, x, y and z times ten truncated to int, yaw in
	/// degrees, prefabPath, scrolls, team. Example: x = 12.37 is stored as 123 and read back as
	/// 12.3. The scroll field separates its own entries with ';', so it does not clash.
	/// </summary>
	public virtual string GetSaveString(){
		int i = (int)HP;
		string str = i + "@";
		str += missionID + "@";
		i = (int)party;
		str += i + "@";
		i = (int)(transform.position.x * 10);
		str += i + "@";
		i = (int)(transform.position.y * 10);
		str += i + "@";
		i = (int)(transform.position.z * 10);
		str += i + "@";
		i = (int)transform.eulerAngles.y;
		str += i + "@";
		str += prefabPath +"@";
		str += GetScrollsSave() + "@";
		Team team = (Team)GetComponent(typeof(Team));
		if(team!=null)
			i = (int)team.team;
		else
			i = 0;
		str += i;
		return str;
	}
	/// <summary>
	/// Restores only HP, missionID, party, scrolls and team; position, rotation and prefab are
	/// applied by CreateUnitFromString before this runs. Indexes 0 to 2 are read directly, and
	/// fields 8 and 9 only if they are present.
	/// </summary>
	public virtual void LoadFromString(string str){
		if(simple)
			return;
		string[] ss = str.Split('@');
		int temp = 0;
		if(int.TryParse(ss[0], out temp))
			HPfromLoad = temp;
		if(int.TryParse(ss[1], out temp))
			missionID = temp;
		if(int.TryParse(ss[2], out temp))
			SetParty((eParty)temp);
		if(ss.Length>8)
			LoadScrollsFromSave(ss[8]);
		if(ss.Length>9){
			Team team = (Team)GetComponent(typeof(Team));
			if(team!=null)
				team.team = (eTeam)int.Parse(ss[9]);
		}
	}

	/// <summary>
	/// Rebuilds a unit from GetSaveString output: it loads the prefab at field 7, places it at the
	/// decoded position, applies the saved yaw, then hands the same string to LoadFromString. Start
	/// later snaps the unit to its hex.
	/// </summary>
	public static void CreateUnitFromString(string str){
		string[] ss = str.Split('@');
		Vector3 pos = new Vector3();
		pos.x = int.Parse(ss[3]) * 0.1f;
		pos.y = int.Parse(ss[4]) * 0.1f;
		pos.z = int.Parse(ss[5]) * 0.1f;
		GameObject go = (GameObject) GameObject.Instantiate(Resources.Load(ss[7]) as GameObject, pos, Quaternion.identity);
		int rot = int.Parse(ss[6]);
		go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, rot, go.transform.eulerAngles.z);
		((Unit)go.GetComponent(typeof(Unit))).LoadFromString(str);
	}

	/// <summary>
	/// With chHideSoldiersOnZoom set, soldiers show at zoom 0.3 or lower and the icon above it, so
	/// exactly one of them is visible. Otherwise soldiers show below 0.7, so at zoom 0.5 soldiers
	/// and icon both appear.
	/// </summary>
	public virtual void CheckVisibility(){
		if(MUI_data.Get(eCheck.chHideSoldiersOnZoom)){
			if(floatingIcon!=null)
				floatingIcon.SetActive(CameraMove.zoom > 0.3f);
			if(CameraMove.zoom <= 0.3f){ // soldiers
				if(!soldiersVisible)
					ShowSoldiers();
			}else
				if(soldiersVisible)
					HideSoldiers();
		}else{
			if(floatingIcon!=null)
				floatingIcon.SetActive(CameraMove.zoom > 0.3f); // icons and HPs
			if(CameraMove.zoom < 0.7f){ // soldiers
				if(!soldiersVisible)
					ShowSoldiers();
			}else
				if(soldiersVisible)
					HideSoldiers();
		}
	}

	/// <summary>
	/// Tracks the current state so Show or Hide runs only when it changes.
	/// </summary>
	bool soldiersVisible = true;
	public virtual void ShowSoldiers(){
		if(soldier==null || simple)
			return;
		soldiersVisible = true;
		float spread = Map.Spread(transform.position);
		bool complexSelect = MUI_data.Get(eCheck.chComplexSelect);
		// The option is forced off only while this loop starts soldier moves and turns, then
		// restored, so those calls see it off.
		MUI_data.Set((int)eCheck.chComplexSelect, false); // вкл/выкл instant selection
		
		for(int i=0; i<count; i++)
			if(soldier[i]!=null){
				// Regroups living soldiers into the formation for the current count, which matters
				// after losses.
				soldier[i].MoveTo(transform.position + spread * Offset(i));
				StartCoroutine_Auto(soldier[i].TurnToDirection(transform.forward));
				soldier[i].gameObject.SetActive(true);
			}
		MUI_data.Set((int)eCheck.chComplexSelect, complexSelect);
	}
	public virtual void HideSoldiers(){
		if(soldier==null)
			return;
		soldiersVisible = false;
		// Only living slots are hidden; bodies above count keep their state.
		for(int i=0; i<count; i++)
			if(soldier[i]!=null)
				soldier[i].gameObject.SetActive(false);
	}
	float lastZoom;
	/// <summary>
	/// CheckVisibility runs only on frames where the zoom changed.
	/// </summary>
	public virtual void Update(){
		if(CameraMove.zoom!=lastZoom){
			lastZoom = CameraMove.zoom;
			CheckVisibility();
		}
	}

	public bool hideGate;
	/// <summary>
	/// Colors the icon by party, hero flag and upgrade level; SetParty calls it again so the icon
	/// follows a party change.
	/// </summary>
	public virtual void SetupHex(){
		if(floatingIcon!=null)
			Party.SetIconColors((int)party, floatingIcon.renderer.material, hero, upgradeVal);
	}

	public virtual Vector3 GetDirection() {
		return transform.forward;
	}
	
	/// <summary>
	/// Scrolls tick and heal before the early return, so simple units still get their effects.
	/// </summary>
	public virtual void NewTurn() {
		endTurn = false;
		moveRange = maxMoveRange;
		NewTurnScrolls();
		if(simple)
			return;
		if(party == eParty.player)
			((UnitIcon_Floating_New)floatingIcon.GetComponent(typeof(UnitIcon_Floating_New))).BuildMesh();
		// Lets other components on this object react to the new turn; a missing receiver is not an
		// error.
		SendMessage("NewTurnActivities", SendMessageOptions.DontRequireReceiver);		
	}
	
	public virtual void EndTurn() {
		endTurn = true;
		if(party == eParty.player)
			((UnitIcon_Floating_New)floatingIcon.GetComponent(typeof(UnitIcon_Floating_New))).BuildMesh();
	}

	public virtual Vector3 GetPos() {
		return pos;
	}
	
	/// <summary>
	/// Moves only the unit; soldiers stay where they are, unlike Teleport.
	/// </summary>
	public virtual void SetPos(Vector3 p) {
		pos = p;
		transform.position = Map.Cube2World(pos);
		float h = Map.GetH(transform.position)+1;
		transform.position = new Vector3(transform.position.x, h, transform.position.z);
	}

	/// <summary>
	/// Random float from 0 to a, using Unity's Range.
	/// </summary>
	public virtual float R(float a){
		return UnityEngine.Random.Range(0, a);
	}
	public virtual void SetParty(eParty p) {
		party = p;
		SetupHex();
	}
	
	/// <summary>
	/// Squads merge only with the same soldier prefab and if the combined count fits maxCount: 4
	/// and 5 fit in 9, 5 and 5 do not.
	/// </summary>
	public virtual bool CanJoin(Unit u) {
		return prefab != u.prefab ? false : count + u.count <= maxCount;
	}
	
	/// <summary>
	/// Moves u's soldiers into this unit's free slots, laid out for the new combined count. It adds
	/// u's HP, and clears u's slots so that u.Remove does not destroy the moved soldiers.
	/// </summary>
	public virtual void Join(Unit u) {
		float spread = Map.Spread(transform.position);
		int oldCount = count;
		count += u.count;
		for(int c=0; c<u.count; c++){
			u.soldier[c].MuteSteps();
			soldier[oldCount + c] = u.soldier[c];
			u.soldier[c].MoveTo(transform.position + spread * Offset(oldCount + c));
			u.soldier[c] = null;
		}
		HP += u.HP;
		maxCount = Mathf.Max(maxCount, count);
		maxHP = Mathf.Max(maxHP, HP);
		u.Remove();
	}
	
	/// <summary>
	/// A cavalry bonus applies only while the unit faces within about 11 degrees (dot above 0.98)
	/// of its last step direction.
	/// </summary>
	public virtual float GetChargeMul() {
		if(type==eUnitType.calvary)
			return Vector3.Dot(chargeDir, transform.forward)<=0.98f ? 1 : chargeMul;
		return 1;
	}
	
	public virtual float GetChargeMul(Unit u){
		// Example: three straight steps build chargeMul to 2.5; attacking along that line
		// multiplies damage by 2.5, a pikeman target cuts it to 0.3, and a hex that blocks charges
		// gives 1.
		if(type==eUnitType.calvary){ // кавалерия получает бонус в атаке если атаковала в нашу сторону на предыдущем ходу
			if(u.type==eUnitType.pikeman) // pikeman's antidote
				return 0.3f;
			if(Map.blockCharge[(int)Map.Get(u.pos)]>0) // hills
				return 1;
			Vector3 dir = u.transform.position - transform.position;
			dir.y = 0;
			return Vector3.Dot(chargeDir, dir.normalized)<=0.98f ? 1 : chargeMul;
		}
		return 1;
	}

	/// <summary>
	/// Pikemen deal double damage to cavalry.
	/// </summary>
	public virtual float GetPikemanMul(Unit u){
		if(type==eUnitType.pikeman && u.type==eUnitType.calvary)
			return 2;
		return 1;
	}

	/// <summary>
	/// Vehicles and crossbows must choose between moving and attacking in a turn; CanAttack and
	/// Move both rely on this.
	/// </summary>
	public virtual bool CanMoveAndAttack(){
		return type!=eUnitType.vehicle && type!=eUnitType.crossbow;
	}

	/// <summary>
	/// Jumps straight to the hex with no path or move cost, and regroups soldiers there.
	/// </summary>
	public virtual void Teleport(Vector3 newPos) {
		pos = newPos;
		transform.position = Map.Cube2World(pos);
		float h = Map.GetH(transform.position)+1;
		transform.position = new Vector3(transform.position.x, h, transform.position.z);
		float spread = Map.Spread(transform.position);
		for(int i=0; i<count; i++)
			if(soldier[i]!=null)
				soldier[i].MoveTo(transform.position + spread * Offset(i));
	}
	
	public virtual void MoveTo(Vector3 worldPos) {
		// A null path means the target is unreachable, and then nothing happens.
		Vector3[] path = Map.GetPath(GetPos(), Map.World2Cube(worldPos), type);
		if(path==null)
			return;		
		StartCoroutine_Auto(Move(path));
	}
	
	public virtual System.Collections.IEnumerator Move(Vector3[] path) {
		// Time to wait per hex in the staggered mode, shortened by 0.05 s per soldier (0.45 s for
		// nine) to offset their staggered starts.
		float runTime = Map.cellSizeX * 0.85f / soldier[0].runSpeed;
		runTime -= count * 0.05f;
		chargeMul = 1;
		int steps = 0;
		chargeDir = Vector3.zero;
		VoiceManager.Play(this, eVO.move);
		if(!MUI_data.Get(eCheck.chComplexSelect) && visible)
			soldier[0].PlayOneMoveSound(path.Length*0.3f);
		foreach(Vector3 p in path){
			// An occupied hex ends the walk and uses up all remaining movement.
			if(UnitManager.GetUnitAt(p)!=null){
				moveRange = 0;
				break;
			}
			// The cost is deducted before stepping; if the total including scroll bonuses drops
			// below zero, the unit stops short and the cost stays spent.
			moveRange -= Map.GetMoveCost(p, type);
			if(MoveRange()<0)
				break;
			Vector3 prev = transform.position;
			transform.position = Map.Cube2World(p);
			float h = Map.GetH(transform.position)+1;
			transform.position = new Vector3(transform.position.x, h, transform.position.z);			
			// Example: first step gives 1.5, a turn keeps 1.5, and a straight step after it gives
			// 2.0. A turn does not lower the bonus, but GetChargeMul uses only the final
			// direction.
			if(type == eUnitType.calvary){ // кавалерия получает бонус в атаке если двигалась прямо
				Vector3 direction = transform.position - prev;
				direction.y = 0;
				direction = direction.normalized;
				if(steps==0 || Vector3.Dot(chargeDir, direction)>0.98f)
					chargeMul+=0.5f;
				chargeDir = direction;
				steps++;
				if(chargeMul>2.5f)
					chargeMul = 2.5f;
			}
			float spread = Map.Spread(transform.position);
			Vector3 dir = transform.position - prev;
			dir.y = 0;
			// pos updates on each step, so an interrupted walk leaves pos on the last hex entered.
			pos = p;
			transform.LookAt(transform.position + dir);
			for(int i=0; i<count; i++)
				if(soldier[i]!=null){
					soldier[i].MoveTo(transform.position + spread * Offset(i));
					// With chComplexSelect on and the unit visible, soldiers set off 0.05 s apart
					// and the walk waits runTime per hex; otherwise a visible unit waits 0.3 s per
					// hex and an invisible one does not wait.
					if(MUI_data.Get(eCheck.chComplexSelect) && visible)
						yield return new WaitForSeconds(0.05f);
				}
			if(MUI_data.Get(eCheck.chComplexSelect) && visible){
				yield return new WaitForSeconds(runTime);
				continue;
			}
			if(visible)
				yield return new WaitForSeconds(0.3f);
		}
		if(MUI_data.Get(eCheck.chComplexSelect) && visible)
			yield return new WaitForSeconds(0.5f);
		// AI units that cannot move and attack end their turn right after moving.
		if(party!=eParty.player){ // AI
			if(!CanMoveAndAttack())
				EndTurn();
		}else if(party==eParty.player){ // human player
			// A player unit with no hexes left ends its turn when it has no attack or no target in
			// range.
			Vector3[] canMove = Map.HexesToMove(GetPos(), type, MoveRange());
			if(canMove==null){
				if(GetAttack()==0 || !CanMoveAndAttack())
					EndTurn();
				else{
					Unit[] units = UnitManager.GetUnitsInRange(pos, attackRangeMin, attackRange, party, !mortar, true);
					if(units==null)
						EndTurn();
				}
			}
		}
		if(party==eParty.player){
			CameraMove.UpdateBoundaries();
			Chest.Check(transform.position, hero);
		}
	}
	
	/// <summary>
	/// Scroll bonuses are added and the result is floored at -1, so after Attack's -100 this
	/// reports -1.
	/// </summary>
	public virtual int MoveRange() {
		int range = moveRange;
		if(scrolls!=null)
			foreach(Scroll s in scrolls)
				if(s!=null)
					range += s.AddMoveRange();
		return Mathf.Max(-1, range);
	}
	
	/// <summary>
	/// Share of pooled HP left, from 0 to 1; Hit and Start scale it by maxCount to get living
	/// soldiers.
	/// </summary>
	public virtual float GetCondition() {
		return HP/maxHP;
	}
	
	public virtual float GetCountCondition() {
		return count!=0 ? count * 1.0f / maxCount : 0;
	}
	
	/// <summary>
	/// Melee squads of four or more strike with only three soldiers; ranged and smaller squads use
	/// every soldier. Nine melee soldiers give 3, two give 2.
	/// </summary>
	public virtual int GetAttackCount() {
		if(count == 0)
			return 0;
		if(attackRange > 1 || count < 4)
			return count;		
		return 3;
	}
	
	public virtual float GetAttackMul(Unit u) {
		return 1f;
	}
	
	/// <summary>
	/// Each scroll adds a bonus computed from the integer base attack.
	/// </summary>
	public virtual float GetAttack() {
		if(scrolls==null)
			return attack;
		float tmp = attack;
		foreach(Scroll s in scrolls)
			if(s!=null)
				tmp+=s.AddDamage((int)attack);
		return tmp;
	}
	
	public virtual float GetIndividualDamage(Unit u) {
		return GetAttack() * GetAttackMul(u);
	}
	
	public virtual float GetUnitDamage(Unit u) {
		return GetAttack() * GetAttackCount() * GetAttackMul(u);
	}

	public virtual float GetMaxHP() {
		return maxHP;
	}
	public virtual int GetMaxCount() {
		return maxCount;
	}

	/// <summary>
	/// Units that cannot move and attack lose the attack once any movement is spent; a freezing
	/// scroll or an ended turn also blocks it.
	/// </summary>
	public virtual bool CanAttack() {
		if(moveRange < maxMoveRange && !CanMoveAndAttack())
			return false;
		if(scrolls!=null)
			foreach(Scroll s in scrolls)
				if(s!=null)
					if(s.IsFreeze())
						return false;
		return !endTurn;
	}
	
	public virtual bool CanDoSomething() {
		if(scrolls!=null)
			foreach(Scroll s in scrolls)
				if(s!=null)
					if(s.IsFreeze())
						return false;
		return !endTurn;
	}
	
	public virtual void Select() {
		if(party == eParty.enemy)
			VoiceManager.Play(this, eVO.selectEnemy);
		else
			VoiceManager.Play(this, eVO.select);
	}

	public virtual System.Collections.IEnumerator Attack(Unit u) {
		// Ending the turn first makes a second call return at once.
		if(endTurn)
			yield break;
		EndTurn();
		if(count<1)
			yield break;
		VoiceManager.Play(this, eVO.attack);
		// Makes MoveRange report -1, so nothing can move after attacking.
		moveRange = -100;
		Vector3 attackDir = u.transform.position - transform.position;
		attackDir.y = 0;
		attackDir = Vector3.Normalize(attackDir);
		if(attackScroll!=eScroll.none)
			u.AddScroll((int)attackScroll);
		int i;
		// Partial selection sort that puts the three soldiers nearest the target first; empty
		// slots get a huge distance so they sort last.
		if(attackRange<=1 && count>=4){ // beams
			// Damage per striking soldier: an attack of 30 from cavalry at full charge gives 30 *
			// 2.5 = 75.
			float damage = GetIndividualDamage(u) * GetChargeMul(u) * GetPikemanMul(u);
			float[] dist = new float[count];
			int[] index = new int[count];
			for(i=0; i<count; i++){
				index[i] = i;
				if(soldier[i]!=null)
					dist[i] = Vector3.SqrMagnitude(soldier[i].transform.position - u.transform.position);
				else
					dist[i] = 10000000;
			}
			for (i=0; i<3; i++){
				for(int j=i+1; j<count; j++){
					if(dist[j]<dist[i]){
						float tmp = dist[j];
						dist[j] = dist[i];
						dist[i] = tmp;
						int tmp1 = index[j];
						index[j] = index[i];
						index[i] = tmp1;
					}
				}
			}
			for(i=0; i<3; i++){
				int t = index[i];
				if(soldier[t]!=null || gameObject.activeSelf){
					StartCoroutine_Auto(soldier[t].Attack(this, u, damage));
					yield return new WaitForSeconds(0.2f);
				}
			}
		}else{
			// Every living soldier strikes, 0.2 s apart, each with the same per-soldier damage.
			float damage = GetIndividualDamage(u) * GetChargeMul(u) * GetPikemanMul(u);
			for(i=0; i<count; i++)
				if(soldier[i]!=null){
					StartCoroutine_Auto(soldier[i].Attack(this, u, damage));
					yield return new WaitForSeconds(0.2f);
				}
		}
		// The charge is spent by this attack.
		chargeMul = 1;
		chargeDir = Vector3.zero;
		if(MUI_data.Get(eCheck.chComplexSelect) && visible)
			yield return new WaitForSeconds(1.2f);
		else if(visible)
			yield return new WaitForSeconds(1.2f);
		else
			yield return new WaitForSeconds(0.6f);
		// Faces the target after the strikes, snapped to a hex facing.
		TurnTo(transform.position + attackDir);
	}
	
	/// <summary>
	/// The same scroll total adds to both armor and shield.
	/// </summary>
	public virtual float GetScrollsArmor(){
		int val = 0;
		if(scrolls!=null)
			foreach(Scroll s in scrolls)
				if(s!=null){
					val+=s.AddArmor();
				}
		return val;
	}
	
	/// <summary>
	/// Applies against melee attackers (range below 2) or no attacker. Armor is capped at 100 and
	/// terrain armor multiplies on top: armor 20, scroll 10, terrain 10 gives 0.7 * 0.9 = 0.63.
	/// </summary>
	public virtual float GetArmorMul(Unit u) {
		if(u == null || u.attackRange < 2){
			float armor = Mathf.Min(this.armor + GetScrollsArmor(), 100);
			return (1f - armor * 0.01f) * (1 - Map.GetArmor(pos) * 0.01f);
		}
		return 1.0f;
	}
	
	/// <summary>
	/// The ranged counterpart of GetArmorMul, used for attackers with range above 1 or no attacker.
	/// </summary>
	public virtual float GetShieldMul(Unit u) {
		if(u == null || u.attackRange > 1){
			float shield = Mathf.Min(this.shield + GetScrollsArmor(), 100);
			return (100f - shield) * 0.01f * (1 - Map.GetArmor(pos) * 0.01f);
		}
		return 1.0f;
	}
	
	/// <summary>
	/// Ranged shots gain or lose 5% per unit of height difference, clamped from 0.5 to 1.5; firing
	/// from 4 units higher gives 1.2.
	/// </summary>
	public virtual float GetHeightMul(Unit attacker) {
		if(attacker.attackRange == 1)
			return 1.0f;
		float deltaHeight = attacker.transform.position.y - transform.position.y;
		return Mathf.Clamp(1f + deltaHeight * 0.05f, 0.5f, 1.5f);
	}
	
	/// <summary>
	/// For a given attacker only one of shield or armor reduces damage, depending on its range;
	/// without an attacker only armor and terrain apply.
	/// </summary>
	public virtual float GetTakenDamage(float damage, Unit attacker) {
		if(attacker!=null){
			damage *= GetShieldMul(attacker);
			damage *= GetHeightMul(attacker);
		}
		damage *= GetArmorMul(attacker);
		return damage;
	}

	public virtual int GetMaxHeal(){
		return (int)(maxHP - HP);
	}
	public virtual void Heal(int h){
		// Healing never pushes HP past maxHP.
		HP = Mathf.Min(maxHP, HP + Mathf.Min(h, GetMaxHeal()));
	}
	public virtual void Hit(float damage, Unit attacker) {
		// Dead and neutral units ignore hits.
		if(HP<1 || party == eParty.neutral)
			return;
		damage = GetTakenDamage(damage, attacker);
		FlyingNumber.Show(damage, transform.position + Vector3.up*2);
		HP -= damage;
		// Below 1 HP the squad dies: count goes to 0, the icon and collider go, and scrolls are
		// cleared.
		if(HP < 1){
			HP = 0;
			count = 0;
			if(floatingIcon!=null)
				Destroy(floatingIcon);
			((MeshCollider)GetComponent(typeof(MeshCollider))).enabled = false;
			UI_UnitsWindow.UpdateButtons();
			ClearScrolls();
			VoiceManager.PlayDelayed(this, eVO.dead, 0.6f);
		}else{
			// Soldiers left follow the HP ratio but never rise on a hit: 430 of 900 HP with
			// maxCount 9 gives ceil(4.3) = 5.
			count = (int)Mathf.Min(count, Mathf.Ceil(GetCondition() * maxCount));
			if(attacker!=null)
				if(HP < maxHP / 2)
					VoiceManager.PlayDelayed(this, eVO.hitWeak, 0.6f);
				else
					VoiceManager.PlayDelayed(this, eVO.hit, 0.6f);
			else
				if(HP < maxHP / 2)
					VoiceManager.PlayDelayed(this, eVO.hitWeak, 0.6f);
				else
					VoiceManager.PlayDelayed(this, eVO.hit, 0.6f);
			if(attacker!=null)
				TurnTo(attacker.transform.position);
		}
		// Die is started for each slot from count up to maxCount.
		if(!simple)
			for(int i=count; i<maxCount; i++)
				if(soldier[i]!=null)
					StartCoroutine_Auto(soldier[i].Die());
	}
	
	/// <summary>
	/// Takes the unit off the board and destroys every soldier still in its array along with the
	/// unit.
	/// </summary>
	public virtual void Remove() {
		((MeshCollider)GetComponent(typeof(MeshCollider))).enabled = false;
		HP = 0;
		UI_UnitsWindow.UpdateButtons();
		foreach(AnimatedCharacter ch in soldier)
			if(ch!=null)
				Destroy(ch.gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// Always builds four lines: name, level and HP, then armour, damage and range lines, padded
	/// with empty lines where missing. Percentages are taken from the multipliers with no attacker,
	/// so terrain is included; damage shown is the per-soldier damage times the attacking soldiers.
	/// </summary>
	public virtual string GetText() {
		if(HP <= 0)
			return string.Empty;

		int dmg = (int)GetIndividualDamage(null);
		int cnt = GetAttackCount();
		int armor = (int)Mathf.Round((1f - GetArmorMul(null)) * 100);
		int shield = (int)Mathf.Round((1f - GetShieldMul(null)) * 100);
		int health = (int)HP;
		string str = uName;
		if(upgradeVal>0 && !simple)
			str+= "\n" + Trl.Get("tLevelShort") + " " + upgradeVal + "   ";
		else
			str+= "\n";
		str+= Trl.Get("tHPShort") + " " + health;
		bool hasArmour = false;
		if(armor>0){
			hasArmour = true;
		}else if(shield>0)
			hasArmour = true;
		if(hasArmour)
			str += "\n" + Trl.Get("tArmourShort") + " " + armor + "% / " + shield + "%";
		if(dmg>0){
			str += "\n" + Trl.Get("tDamageShort") + " ";
			if(cnt>1)
				str += (cnt*dmg).ToString();
			else
				str += dmg.ToString();
			if(!hasArmour)
				if(attackRangeMin>1)
					str += "\n" + Trl.Get("tRangeShort") + " " + attackRangeMin + " - " + attackRange;
				else if(attackRange>1)
					str += "\n" + Trl.Get("tRangeShort") + " " + attackRange;
				else
					str += "\n";
		}else{
			if(hasArmour)
				str += "\n";
			else
				str += "\n\n";
		}
		return str;
	}
	/// <summary>
	/// Newline-separated values in this order: count, HP, armor, shield, damage, range, move,
	/// price, teleport cost. Count is limited to team size, and melee damage counts at most three
	/// attackers.
	/// </summary>
	public virtual string GetTextForUpgrades() {
		int cnt = Mathf.Min(count ,Player.GetTeamSize());
		int attackers;
		if(attackRange>1)
			attackers = cnt;
		else
			attackers = Mathf.Min(3, cnt);
		string str = cnt + "\n";
		str += (HP * cnt) + "\n";
		str += armor+ "%\n";
		str += shield + "%\n";
		str += (attack * attackers) + "\n";
		if(attackRangeMin>1)
			str+= attackRangeMin + " - " + attackRange;
		else
			str+= attackRange;
		str += "\n" + moveRange;
		str += "\n" + RecruitPrice();
		if(Upgrades.GetParam((int)eUpgrade.cheapTeleport).GetVal()>0)
			str += "\n" + (teleportCost/2);
		else			
			str += "\n" + teleportCost;
		return str;
	}

	/// <summary>
	/// Each unit already recruited for this upgrade adds 50% of the base price: 50 with two gives
	/// 100.
	/// </summary>
	public virtual int RecruitPrice(){
		UParam param = Upgrades.GetParam((int)upgrade);
		if(param)
			return (int)(recruitPrice * (1 + (0.5f * param.unitsCount)));
		return recruitPrice;
	}

	/// <summary>
	/// Same fields as GetTextForUpgrades without the price; only attackRange exactly 1 limits
	/// attackers to three.
	/// </summary>
	public virtual string GetTextForUnitSlot() {
		int cnt = Mathf.Min(count ,Player.GetTeamSize());
		int attackers = cnt;
		if(attackRange==1)
			attackers = Mathf.Min(cnt, 3);
		
		string str = cnt + "\n";
		str += (HP * cnt) + "\n";
		str += armor+ "%\n";
		str += shield + "%\n";
		str += (attackers * attack) + "\n";
		if(attackRangeMin>1)
			str+= attackRangeMin + " - " + attackRange;
		else
			str+= attackRange;
		str += "\n" + moveRange;
		if(Upgrades.GetParam((int)eUpgrade.cheapTeleport).GetVal()>0)
			str += "\n" + (teleportCost/2);
		else			
			str += "\n" + teleportCost;
		return str;
	}

	public virtual bool IsAlive() {
		return HP > 0;
	}
	/// <summary>
	/// A hidden gate is alive but can be passed through.
	/// </summary>
	public virtual bool IsObstacle() {
		return IsAlive() && !hideGate;
	}
	/// <summary>
	/// Hiding or showing a gate also switches its collider, so a hidden gate cannot be clicked.
	/// </summary>
	public virtual void HideGate(){
		hideGate = true;
		((MeshCollider)GetComponent(typeof(MeshCollider))).enabled = false;
	}
	public virtual void ShowGate(){
		hideGate = false;
		((MeshCollider)GetComponent(typeof(MeshCollider))).enabled = true;
	}
	/// <summary>
	/// Affects only slots from count upward, which hold fallen soldiers.
	/// </summary>
	public virtual void ShowBodies(bool show){
		if(soldier==null || simple)
			return;
		for(int i=count; i<soldier.Length; i++)
			if(soldier[i]!=null)
				soldier[i].gameObject.SetActive(show);
	}
	/// <summary>
	/// Matches Attack's pacing: 0.2 s per striker for ranged or small squads, 0.6 s for three melee
	/// strikers, plus animation time when staggered and missile flight time over the distance.
	/// </summary>
	public virtual float GetAttackTime(Unit u) {
		float t = 0;
		if(MUI_data.Get(eCheck.chComplexSelect) && visible)
			if(attackRange>1 || count<3)
				t = count * 0.2f + soldier[0].GetAttackTime();
			else
				t = 0.6f + soldier[0].GetAttackTime();
		else if(visible)
			if(attackRange>1 || count<3)
				t = count * 0.2f + 0f;
			else
				t = 0.6f + 0f;
		return t + soldier[0].GetMissileTime((u.transform.position - transform.position).magnitude);
	}

	/// <summary>
	/// Snaps yaw to the hex facings 30 + 60k: 100 becomes 90 and 355 becomes 330. Soldiers turn
	/// only if the array exists and the unit is active.
	/// </summary>
	public virtual void FixAngle() {
		float a = transform.eulerAngles.y;
		if(a<60)
			a = 30;
		else if(a<120)
			a = 90;
		else if(a<180)
			a = 150;
		else if(a<240)
			a = 210;
		else if(a<300)
			a = 270;
		else
			a = 330;
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, a, transform.eulerAngles.z);
		if(soldier!=null && gameObject.activeSelf)
			for(int i=0; i<count; i++)
				if(soldier[i]!=null)
					StartCoroutine_Auto(soldier[i].TurnToDirection(transform.forward));
	}
	
	/// <summary>
	/// Ignores height so the unit turns only around its vertical axis.
	/// </summary>
	public virtual void TurnTo(Vector3 pos) {
		pos.y = transform.position.y;
		transform.LookAt(pos);
		FixAngle();
	}
	
	public virtual void TurnBy(float angle) {
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + angle, transform.localEulerAngles.z);
		FixAngle();
	}
	
	/// <summary>
	/// Hex distance must lie within both range limits: min 2, max 4 rejects an adjacent target.
	/// </summary>
	public virtual bool IsInRange(Unit u) {
		int d = Map.Distance(pos, u.GetPos());
		return d >= attackRangeMin && d <= attackRange;
	}
	
	public virtual void NewTurnScrolls() {
		if(scrolls==null)
			return;
		foreach(Scroll s in scrolls)
			if(s!=null){
				// Each scroll heals first and then advances its own turn counter.
				Heal(s.RegenerateHealth());
				s.NewTurn();
			}
	}

	public virtual bool HasScroll(eScroll scrollID) {
		if(scrolls==null)
			return false;
		foreach(Scroll s in scrolls)
			if(s!=null)
				if(s.GetID() == scrollID)
					return true;
		return false;
	}
	
	public virtual void ClearScrolls() {
		if(scrolls==null)
			return;
		foreach(Scroll s in scrolls)
			if(s!=null)
				Destroy(s.gameObject);
		scrolls = null;
	}
	
	/// <summary>
	/// Stores "id;turns;" for each scroll with turns left, for example "3;2;5;1;", and "0" when
	/// there are none.
	/// </summary>
	public virtual string GetScrollsSave() {
		if(scrolls==null)
			return "0";
		string save = string.Empty;
		int savedCount = 0;
		foreach(Scroll s in scrolls){
			if(s!=null){
				if(s.GetTurns()>0){
					savedCount++;
					int id = (int)s.GetID();
					save += id + ";" + s.GetTurns() + ";";
				}
			}
		}
		return savedCount>=1 ? save : "0";
	}
	
	public virtual void LoadScrollsFromSave(string s) {
		string[] ss = s.Split(';');
		// A "0" field splits into one element and is skipped; the trailing ';' leaves an empty
		// last element that the loop bound skips.
		if(ss.Length<2)
			return;
		for(int i=0; i<ss.Length-1; i+=2)
			AddScroll(int.Parse(ss[i]), int.Parse(ss[i+1]));
	}

	/// <summary>
	/// Zero turns means the scroll's default duration from its parameters.
	/// </summary>
	public virtual void AddScroll(int id){
		AddScroll(id, 0);
	}
	/// <summary>
	/// The scroll object is parented to the unit. A scroll with the same ID replaces the old one,
	/// whose object is destroyed; otherwise it fills a null hole or grows the array by one.
	/// </summary>
	public virtual void AddScroll(int id, int turns) {
		ScrollParam sp = ScrollsParam.Get((eScroll)id);
		GameObject s = (GameObject)Instantiate(sp.prefab, transform.position, Quaternion.identity);
		s.transform.parent = transform;
		Scroll scr = (Scroll)s.GetComponent(typeof(Scroll));
		if(scr==null)
			scr = (Scroll)s.AddComponent(typeof(Scroll));
		if(turns>0)
			scr.SetData(sp.id, turns);
		else
			scr.SetData(sp.id, sp.turns);
		if(scrolls==null){
			scrolls = new Scroll[1];
			scrolls[0] = scr;
		}else{
			for(int i=0; i<scrolls.Length; i++)
				if(scrolls[i]!=null)
					if(scrolls[i].GetID() == scr.GetID()){
						Destroy(scrolls[i].gameObject);
						scrolls[i] = scr;
						return;
					}
			for(int i=0; i<scrolls.Length; i++)
				if(scrolls[i]==null){
					scrolls[i] = scr;
					return;
				}
			Scroll[] tmp = scrolls;
			scrolls = new Scroll[tmp.Length+1];
			scrolls[tmp.Length] = scr;
			for(int i=0; i<tmp.Length; i++)
				scrolls[i] = tmp[i];
		}
	}
	
	/// <summary>
	/// Chooses the table and scale from the current count, so the same index moves when count
	/// changes; one soldier stands at the center.
	/// </summary>
	public virtual Vector3 Offset(int i) {
		if(count == 1)
			return Vector3.zero;
		if(count == 2)
			return offset_2[i] * 0.9f;
		if(count == 3)
			return offset_3[i] * 0.9f;
		if(count == 4)
			return offset_5[i] * 0.7f;
		if(count == 5)
			return offset_5[i] * 0.9f;
		if(count == 6)
			return offset_7[i];
		if(count == 7)
			return offset_7[i] * 1.15f;
		return offset_9[i];
	}
	
	/// <summary>
	/// Snapshot that PrepareUndoMove takes and UndoMove restores.
	/// </summary>
	Vector3 undoPos;
	float undoDir;
	int undoMoveRange;
	
	/// <summary>
	/// Must be called before a move for UndoMove to return to this state.
	/// </summary>
	public virtual void PrepareUndoMove(){
		undoPos = pos;
		undoDir = transform.eulerAngles.y;
		undoMoveRange = moveRange;
	}
	
	
	/// <summary>
	/// Restores hex, facing and movement points and reopens the turn; soldiers regroup only if
	/// shown, and the icon is refreshed.
	/// </summary>
	public virtual void UndoMove(){
		pos = undoPos;
		endTurn = false;
		transform.position = Map.Cube2World(pos);
		float h = Map.GetH(transform.position)+1;
		transform.position = new Vector3(transform.position.x, h, transform.position.z);
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, undoDir, transform.eulerAngles.z);
		moveRange = undoMoveRange;
		if(soldiersVisible)
			ShowSoldiers();
		FixAngle();
		if(floatingIcon!=null && floatingIcon.activeSelf)
			floatingIcon.SendMessage("OnEnable");
		if(party == eParty.player)
			((UnitIcon_Floating_New)floatingIcon.GetComponent(typeof(UnitIcon_Floating_New))).BuildMesh();
	}
}
