/*
 * MapController drives the island map view. It builds a hex grid from stored hex data, places a
 * Building for each city of the current island, places event markers and spawns clouds. Server
 * callbacks run UpdateMap, RefreshEvents and ResetSize, and UpdateMap creates the buildings on its
 * first call and only refreshes their status after that. LoadCities indexes HexMatrix, so BuildMap
 * must run before it. Each frame Update clamps the scrolled map to the UI bounds, FixedUpdate
 * points the compass at the nearest active city when that city is off-screen, and OnPress raycasts
 * for a MapObject and forwards the press to it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Random=UnityEngine.Random;

public class MapController : MonoBehaviour
{

    /// <summary>
    /// Singleton; only the first instance to wake assigns itself here and subscribes to map
    /// updates.
    /// </summary>
    public static MapController Instance;
    public static Action OnMapLoaded;

    public ScrollRect MapScroll;
    public GameObject MapImage;

    public GameObject ScrollObject;
    private Transform ScrollTransform;
    public MagicArrow CompasArrow;

    public GameObject TestTarget;

    public static bool LoadMapResources = false;

    // map hex info
    public static float Scale = 0.55f;
    /// <summary>
    /// Grid size in hexes; BuildMap adds two extra random rows below Height.
    /// </summary>
    public static int Width = 5;
    public static int Height = 5;

    /// <summary>
    /// Replaced in BuildMap by the span between the outer hex centers; all border clamping reads
    /// it.
    /// </summary>
    private Vector2 MapSize = new Vector2(3994, 2577);
    /// <summary>
    /// Raises the lower clamp bound so the map's bottom edge stops this far above the UI bottom.
    /// </summary>
    public float BottomOffset = 50;

    //City list and ID
    public List<Building> BuildingObjects=new List<Building>();
    public List<EventObject> MapEventObject = new List<EventObject>();

    public static int IslandID = 1;
    private Island CurrentIsland;
    public Color ClosedColor;
    public Color CapturedColor;
    public Color AvaliableColor;
    public Color BuildedColor;

    // map generation
    public GameObject ButtonNextLocation;
    public static bool MapLoaded = false;
   
    /// <summary>
    /// Time of the last MoveToBuilding call; 0 means no move yet, so the MoveToCity throttle is
    /// skipped.
    /// </summary>
    private float LastMove = 0;
    /// <summary>
    /// World-space rectangle of 15 by 8 centred on the origin, built in Awake; FixedUpdate uses it
    /// to decide whether the nearest city is visible.
    /// </summary>
    private Rect ScreenRect;
    private const float HexagonR = 108;
    private const float HexagonD = 216;
    private const float Sqrt3 = 1.7320508f;
    /// <summary>
    /// Horizontal step between hex columns, equal to Sqrt3 × HexagonR (1.7320508 × 108 ≈ 187.06);
    /// HexagonY is the vertical step between rows.
    /// </summary>
    private const float HexagonX = 187.06148f;
    private const float HexagonY = 127;
    public List<GameObject> HexesList= new List<GameObject>();
    public List<GameObject> ImageHexList = new List<GameObject>();

  
    /// <summary>
    /// Keyed by the integer parsed from each prefab's name in LoadHexList.
    /// </summary>
    public Dictionary<int,GameObject> HexesDictionary=new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> ImageHexDictionary = new Dictionary<int, GameObject>();
    public List<GameObject> CloudList = new List<GameObject>();
    /// <summary>
    /// Hex types on which GetEventPosition may place an event.
    /// </summary>
    public List<int> HexesForEvent = new List<int>();

    /// <summary>
    /// Indexed [x, y]; BuildMap sizes it Width by Height + 2.
    /// </summary>
    private GameObject[,] HexMatrix;
    public Transform MapRootObject;
    public Transform CloudRootObject;
    private GameObject IslandParent;
    /// <summary>
    /// Cleared by scrolling faster than the threshold, by scaling or by multi-touch, so a drag or
    /// pinch does not count as a tap.
    /// </summary>
    private bool AllowPress=true;

    private float width=15;
    private float height=8;
    /// <summary>
    /// Pan duration in MoveToBuilding and the minimum interval between MoveToCity calls.
    /// </summary>
    private float MoveTimeSpeed=1;
    private Vector3 StartPosition=new Vector3(0,0,0);

    private List<GameObject> RowsList = new List<GameObject>();
  
    


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            ServerController.OnMapUpdated += UpdateMap;
           
            ScrollTransform = ScrollObject.transform;
        }
        // Built on every Awake, including on instances that did not become the singleton.
        ScreenRect = new Rect(-width * 0.5f, -height * 0.5f, width, height);
    }

    private void ResetSize()
    {
        GetComponent<PinchZoom>().SetDefautScale();
    }
   
    // Use this for initialization
    void Start ()
    {
        ServerController.OnBuildingUpdate += UpdateMap;
        ServerController.OnIslandChange += ResetSize;
        
     
        // Fills the prefab dictionaries that BuildMap and GetClanMapHex read.
        LoadHexList();

        if (TutorialController.InProgress)
        {
	        DisableScroll();
        }
        else
        {
            EnableScroll();
        }
        ServerController.OnEventFinish += RefreshEvents;

        // First cloud after 5 s, then every 25 s.
        InvokeRepeating("GenerateCloud", 5.0f, 25.0f);

    }

    public void GenerateCloud()
    {
        if ((!MainController.InBattle) && MapLoaded)
        {
            // Picks a cell only inside the Width × Height area, never in the two extra rows.
            int x = Random.Range(0, Width);
            int y = Random.Range(0, Height);

            int rows = HexMatrix.GetLength(0);
            int columns = HexMatrix.GetLength(1);

            try
            {
                // Guards against the random cell lying outside HexMatrix.
                if ((x < rows) && (y < columns))
                {

                    GameObject hex = HexMatrix[x, y];
                    if (hex != null)
                    {
                        Vector3 GenerationPosition = hex.transform.position;

                        // With an empty CloudList this index throws, and the catch below logs the
                        // coordinates.
                        int type = Random.Range(0, CloudList.Count);
                        GameObject SimpleCloud = CloudList[type];

                        GameObject CreatedCloud = GameObject.Instantiate(SimpleCloud, GenerationPosition, Quaternion.identity) as GameObject;
                        CreatedCloud.transform.SetParent(CloudRootObject);
                        CreatedCloud.transform.localScale = SimpleCloud.transform.localScale;
                    }

                }

                // The ambient sound is scheduled 1 to 10 s later even if no cloud was spawned.
                float time = Random.Range(1.0f, 10.0f);
                Invoke("MakeAmbient", time);
            }
            catch (Exception ex)
            {
                LogController.Log(string.Format("GenerateCloud: Island:{0}, RandomX:{1}, RandomY:{2}, maxwidth:{3}, maxheight:{4}", IslandID, x, y, rows, columns), LogController.LogType.Exception);
            }
        }
    }

    public void MakeAmbient()
    {
        if ((!MainController.InBattle) && MapLoaded)
        {
            SoundController.Instance.GenerateAmbientSound();
        }
    }

    public void CleanHexes()
    {
        if (IslandParent != null)
        {
            // Destroy takes effect only at the end of the frame, so deactivating first hides the
            // grid immediately.
            IslandParent.SetActive(false);
            Destroy(IslandParent);

        }
    }

    public void LoadHexList()
    {
        foreach (GameObject thisObject in HexesList)
        {
            // Prefab names must be plain integers or int.Parse throws; with duplicate numbers the
            // first object is kept.
            int index = int.Parse(thisObject.name);
            if (!HexesDictionary.ContainsKey(index)) HexesDictionary.Add(index, thisObject);
        }
        
        foreach (GameObject thisObject in ImageHexList)
        {
            int index = int.Parse(thisObject.name);
            if (!ImageHexDictionary.ContainsKey(index)) ImageHexDictionary.Add(index, thisObject);
        }
    }

    public GameObject GetClanMapHex(int id)
    {
        if (ImageHexDictionary.ContainsKey(id))
        {
            return ImageHexDictionary[id];
        }
        else
        {
            // Unknown ids fall back to entry 0, which must exist or the lookup throws.
            return ImageHexDictionary[0];
        }
    }

    public void BuildMap()
    {
        // For example, Width 5 gives 4 × 187.06 ≈ 748.2 and Height 5 gives 4 × 127 = 508, so the
        // start point is the top-left corner at (-374.1, 254).
        float width=(Width-1)*HexagonX;
        float height=(Height-1)*HexagonY;
        MapSize=new Vector2(width,height);

        StartPosition = new Vector3(-width * 0.5f, height * 0.5f, 0);
        Vector3 pos = new Vector3(StartPosition.x, StartPosition.y, StartPosition.z);
        ScrollObject.transform.localPosition = Vector3.zero;
        
        bool lastLoadedIsEven=true;

        const int additionalCount=2;
        // Two extra rows are drawn below the stored map.
        HexMatrix=new GameObject[Width,Height+additionalCount];

        float R=HexagonR;
        float h=R * 2;
        float b=Sqrt3 * R;

        int hexagonindex=0;
	 
	    int SortingOrderCounter=0;
 
        IslandParent = new GameObject();
        IslandParent.name = "Island"+WorldController.IslandID;
        IslandParent.transform.SetParent(MapRootObject);
        IslandParent.transform.localScale = Vector3.one;

        Vector3 defScale = new Vector3(100, 100, 1);

		// Each row is split into two parent objects, one for even columns and one for odd columns,
		// so the two columns of a row get separate sorting orders.
		for (int hex_y = 0; hex_y < Height+additionalCount; hex_y++)
		{
            GameObject HexesRow1=new GameObject();
            HexesRow1.transform.SetParent(IslandParent.transform);
            HexesRow1.transform.localScale = Vector3.one;
            HexesRow1.name = "row"+SortingOrderCounter;

            GameObject HexesRow2 = new GameObject();
            HexesRow2.transform.SetParent(IslandParent.transform);
            HexesRow2.transform.localScale = Vector3.one;
            HexesRow2.name = "row"+SortingOrderCounter;

            for (int hex_x = 0; hex_x < Width; hex_x++)
			{
			    GameObject mapHex;
			    HexInfo info;
                if (hex_y < Height)
                {
                    info = Storage.Instance.GetMapHex(hex_x, hex_y);
                }
                else
                {
                    // Extra rows have no stored data and get a random type from 0 to 19.
                    info=new HexInfo();
                    info.HexType = Random.Range(0, 20);
                }

                if (HexesDictionary.ContainsKey(info.HexType))
			    {
			        mapHex = HexesDictionary[info.HexType];
			    }
			    else
			    {
			        // Missing types fall back to prefab 0 below 26 and to prefab 51 otherwise;
			        // both keys must exist.
			        if (info.HexType < 26)
			        {
                        mapHex = HexesDictionary[0];
			        }
			        else
			        {
                        mapHex = HexesDictionary[51];
			        }
			    }
                
                GameObject newHex = (GameObject) Instantiate(mapHex,pos ,mapHex.transform.rotation);
               
                
                Vector3 newPos=pos;
                // Even columns are raised by half a row step, which staggers the columns into a
                // hex layout; their sorting order is one lower than the odd columns of the same
                // row.
                if (hex_x%2==0)
                {
                    newPos.y += HexagonY * 0.5f;
                    
                    newHex.transform.SetParent(HexesRow1.transform);
                    newHex.GetComponent<SpriteRenderer>().sortingOrder = SortingOrderCounter;
                }
                else
                {

                    newHex.transform.SetParent(HexesRow2.transform);
                    newHex.GetComponent<SpriteRenderer>().sortingOrder = SortingOrderCounter + 1;

                }
                

                
                newHex.transform.localScale = defScale;
                newHex.transform.SetAsLastSibling();
                // Set after parenting, so pos is applied in IslandParent's local space.
                newHex.transform.localPosition = newPos;
                
                // Numbering runs row by row, so hex (x, y) is named Hex_(y × Width + x).
                newHex.name = "Hex_" + hexagonindex;
				HexMatrix[hex_x,hex_y]=newHex;
			    pos.Set(pos.x + HexagonX, pos.y, pos.z);

                
			    hexagonindex++;
			}
            // Returns to the left edge and moves one row down.
            pos.Set(StartPosition.x, pos.y - HexagonY, pos.z);

            // Steps by 2 so that each lower row sorts above both halves of the row before it.
            SortingOrderCounter += 2;

        }
		
    }

    public void LoadMap()
    {
        if (OnMapLoaded != null)
        {
            OnMapLoaded();
        }
    }
   
    private void LoadMapFromResource()
    {
        int id = WorldController.IslandID;
        Island ThisSimpleIsland = Storage.Instance.GetIsland(id);

        // SetBackground is registered before the request, so it runs when the resource loads and
        // raises OnMapLoaded.
        Resource res = new Resource("map" + id + ".jpg", ThisSimpleIsland.ImageUrl);
        OnlineBuffer.OnResourceLoaded += SetBackground;
        OnlineBuffer.Instance.LoadResource(res);
    }

    private Building GetClosestActiveCity()
    {
        // -1 marks "nothing found yet", so the first candidate is always taken.
        float minMagnitude = -1;
        Vector2 ScreenCenter = new Vector2(0, 0);
        Building targetCity = null;
        foreach (Building thisBuild in BuildingObjects)
        {
            if ((thisBuild.getStatus() == BuildingStatus.Avaliable) || (thisBuild.getStatus() == BuildingStatus.Riot))
            {
                // Uses the city's world position as the offset, so "closest" means closest to the
                // world origin.
                Vector2 diff = thisBuild.gameObject.transform.position;
                if ((diff.magnitude < minMagnitude) || (minMagnitude < 0))
                {
                    minMagnitude = diff.magnitude;
                    targetCity = thisBuild;
                }
            }
        }
        return targetCity;
    }

    public void MoveToCity()
    {
        // Calls within MoveTimeSpeed seconds of the previous move are ignored.
        if ((Time.time - LastMove < MoveTimeSpeed) && (LastMove > 0))
        {
            return;
        }
        
        Building building=GetClosestActiveCity();
        if (building != null)
        {
	        MoveToBuilding(building);
        }
    }

    public void MoveToBuilding(Building build)
    {
        TutorialEngine.Instance.CanDo = false;
       

        // Scroll position that centres the building: a building at local (200, -100) with Scale
        // 0.55 needs the map at (-110, 55).
        Vector2 TargetMagnitude = (Vector2)build.transform.localPosition * -1f * Scale;
        Vector2 MapCenter = ScrollObject.transform.localPosition;
        Vector2 dir = new Vector2(TargetMagnitude.x - MapCenter.x, TargetMagnitude.y - MapCenter.y);
       
        // Clamped only on the edges that face the direction of travel, so the pan never exposes
        // space outside the map.
        Vector3 NewMagnitude = FindBorderPos(MapCenter, TargetMagnitude, dir.normalized);

        ScrollObject.transform.localPositionTo(MoveTimeSpeed, NewMagnitude, false);

        LastMove = Time.time;
    }

    public void MoveToFirstCity()
    {
        // An empty list throws here before the null check is reached.
        Building building = BuildingObjects[0];
	    if (building!=null)
	    {
	        MoveToBuilding(building);
	    }
    }

    public void MoveToLastCity()
    {
        Building building = BuildingObjects[BuildingObjects.Count-1];
	    if (building!=null)
	    {
	        MoveToBuilding(building);
	    }
    }

    public void MoveToFirstCaptured()
    {
        Building building = null;
        // Takes the first captured city in list order.
        foreach (Building build in BuildingObjects)
        {
            if (build.getStatus() == BuildingStatus.Captured)
	        {
		        building=build;
                break;
	        }
        }
        
        if (building != null)
        {
            MoveToBuilding(building);
        }
    }

    public void SetBackground(Resource res)
    {
        if (OnMapLoaded != null)
        {
            OnMapLoaded();
        }
    }

    public void UpdateMap()
    {
        // City statuses in storage are refreshed first, so the buildings read current values.
        Storage.Instance.UpdateAllCityStatus();

        // The first call creates the buildings; later calls only update their status.
        if (!MapLoaded)
        {
            LoadCities();
        }
        else
        {
            UpdateCities();
        }
        if (IsIslandFinished())
        {
            ButtonNextLocation.SetActive(true);
        }
        else
        {
            ButtonNextLocation.SetActive(false);
        }

    }

    public bool IsIslandFinished()
    {
        int lastCityId=WorldController.Instance.GetLastIslandID();
        City city=WorldController.Instance.GetCity(lastCityId);
        // The island counts as finished once its last city is owned.
        if (city.Owned == true)
        {
	        return true;
        }
        return false;
    }

    public void NextIsland()
    {
        if (IsIslandFinished())
        {
            // With IslandID 3 and three islands, this test fails and only the console message
            // appears.
            if (WorldController.IslandID < Storage.Instance.IslandList.Count)
            {
                ButtonNextLocation.SetActive(false);
                ServerController.Instance.SetIsland(WorldController.IslandID + 1);
            }
            else
            {
                Interface.Instance.DebugOutToConsole(0, "This is Last Island");
            }
        }
    }

    public bool IsEventOnMap(int event_id)
    {
        foreach (EventObject ob in MapEventObject)
        {
            if (ob.EventID == event_id)
            {
                return true;
            }
        }
        return false;
    }

    public void RefreshEvents()
    {
        // Runs backwards so that removing an item does not skip the next one; an exception on one
        // item is logged and the loop continues.
        for (int i = MapEventObject.Count - 1; i >= 0; i--)
        {
            try
            {
                EventObject ob = MapEventObject[i];
                if (!WorldController.Instance.IsEventActive(ob.EventID))
                {
                    MapEventObject.Remove(ob);
                    ob.Remove();
                

                }
            }
            catch (Exception e) { LogController.Log("Exception in event update", LogController.LogType.Info); }

        }

    }

    public void CreateEvent(GameEvent thisEvent)
    {
        try
        {
            int dataID = CurrentIsland.GetIncome();
            GameObject evOb = null;
            // Only Exchange and Siege have a marker prefab; Hire leaves evOb null and ends at the
            // "not found" log.
            if (thisEvent.GetEventType() == TypeOfEvent.Exchange)
            {
                evOb = Storage.Instance.GetEventObject((int)TypeOfEvent.Exchange);
            }
            else if (thisEvent.GetEventType() == TypeOfEvent.Siege)
            {
                evOb = Storage.Instance.GetEventObject((int)TypeOfEvent.Siege);
                ServerController.Instance.GetSiegeEnemy(thisEvent.EventDataID);
            }
            else if (thisEvent.GetEventType() == TypeOfEvent.Hire)
            {
            }
            
            if (evOb != null)
            {
	            Vector2 evPos=GetEventPosition();

                // An exception here or elsewhere in this method, for example when CurrentIsland is
                // still null before LoadCities, is caught and logged.
                GameObject hex = HexMatrix[(int)evPos.x, (int)evPos.y];
                if (hex != null)
                {
                    Vector3 pos = hex.transform.position;

                    GameObject newEv = GameObject.Instantiate(evOb, pos, Quaternion.identity) as GameObject;

                    if (newEv != null)
                    {
                        EventObject tev = newEv.GetComponent<EventObject>();

                        tev.SetEvent(thisEvent);
                        MapEventObject.Add(tev);
                        newEv.transform.SetParent(GetMapTransform());
                        newEv.transform.localScale = evOb.transform.localScale;

                        Vector3 pos2 = tev.transform.localPosition;
                        // The marker is lifted 35 units above the hex centre and sorted one above
                        // the hex so that it draws on top.
                        pos2.y += 35;
                        tev.transform.localPosition = pos2;
                        SpriteRenderer sp = hex.GetComponent<SpriteRenderer>();
                        tev.SetSortingLayer(sp.sortingLayerID);
                        tev.SetSortingOrder(sp.sortingOrder + 1);
                    }

                }
            }
            else
            {
                Debug.Log("Event Object not finded");
            }
        }
        catch (Exception ex)
        {
            LogController.Log("Exception in event creation: " + ex, LogController.LogType.Error);
        }
    }

    public Vector2 GetEventPosition()
    {
        Vector2 retVal=Vector2.zero;
	    City city = CurrentIsland.GetLastCapturedCity();
        if (city!=null)
        {
            CityInfo citypos = Storage.Instance.GetCityInfo((int) city.ID);
            // Searches radius 1, then radius 2, around the last captured city and takes the first
            // in-bounds hex whose type is listed in HexesForEvent.
            for (int i = 1; i < 3; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    Vector2 nearHex = getNearHex(citypos.X, citypos.Y, j, i);
                    // Neighbours in the same column (directions 2 and 5) are skipped, so only four
                    // directions are tried.
                    if (nearHex.x != citypos.X)
                    {
                        if ((nearHex.x >= 0) && (nearHex.y >= 0) && (nearHex.x < Width) && (nearHex.y < Height))
                        {
                            HexInfo thisHex = Storage.Instance.GetMapHex((int) nearHex.x, (int) nearHex.y);
                            if (HexesForEvent.Contains(thisHex.HexType))
                            {
                                retVal = new Vector2(thisHex.X, thisHex.Y);
                                return retVal;
                            }
                        }
                    }
                }
            }
        }

        if (retVal == Vector2.zero)
        {
            // Fallback to a random cell away from the edges; with Width 5, x is 2 or 3 because the
            // upper bound is exclusive.
            int x = Random.Range(2, Width - 1);
            int y = Random.Range(2, Height - 1);
            retVal = new Vector2(x, y);
        }

	    return retVal;
    }
    
    public Vector2 getNearHex(int x, int y, int index, int radius)
    {
        // Six direction offsets at the given radius; any other index returns (0, 0).
        if ((index >= 0) && (index < 6))
        {
            if (index == 0) return new Vector2(x + radius, y);
            if (index == 1) return new Vector2(x + radius, y - radius);
            if (index == 2) return new Vector2(x, y- radius);
            if (index == 3) return new Vector2(x - radius, y - radius);
            if (index == 4) return new Vector2(x - radius, y);
            if (index == 5) return new Vector2(x , y + radius);
        }
        return new Vector2(0, 0);
    }

    public Transform GetMapTransform()
    {
        return MapImage.transform;
    }

    public void LoadCities()
    {
        // Existing buildings are destroyed before the island is loaded again.
        CleanMap();

        int id = WorldController.IslandID;
        CurrentIsland = Storage.Instance.GetIsland(id);

    
	    for (int i = 0; i < CurrentIsland.CityList.Count; i++)
	    {
	        City city = (City) CurrentIsland.CityList.ElementAtIndex(i);
            CityInfo citypos = Storage.Instance.GetCityInfo((int)city.ID);

            if (citypos != null)
            {
                city.CityType = citypos.CityType;
                GameObject bgOb = Storage.Instance.GetBuilding(citypos.CityType);

                if (bgOb != null)
                {
                    // The city's stored X and Y must lie within HexMatrix or this index throws.
                    GameObject ThisHex = HexMatrix[citypos.X, citypos.Y];

                    if ((ThisHex != null))
                    {
                        // Placed slightly above the hex centre in world units.
                        Vector3 pos = new Vector3(ThisHex.transform.position.x, ThisHex.transform.position.y + 0.38f, 0);

                        GameObject newBGO = (GameObject) Instantiate(bgOb, pos, Quaternion.identity);
                        newBGO.transform.SetParent(MapImage.transform);
                        newBGO.transform.localScale = Vector3.one;


                        Building newBuild = newBGO.GetComponent<Building>();

                        newBuild.SetCity(city);

                        // Cities without info, a prefab or a hex are skipped, so indexes here need
                        // not match CityList.
                        BuildingObjects.Add(newBuild);
                    }
                }
            }
	    }
        
        MapLoaded = true;

    }

    /// <summary>
    /// Indexes BuildingObjects, not the island's city list.
    /// </summary>
    public Building getCity(int i)
    {
        return BuildingObjects[i];
    }

    public void UpdateCities()
    {
        foreach (Building build in BuildingObjects)
        {
            build.UpdateBuilding();
        }
    }

    public void CleanMap()
    {

        for (int i = 0; i < BuildingObjects.Count; i++)
        {
            Building city = BuildingObjects[i];
            Storage.DestroyThis(city.gameObject);
        }
        BuildingObjects = new List<Building>();
    }

    public void SetScale(float scale)
    {
        // A scale change cancels the pending press, so a pinch is not read as a tap.
        AllowPress = false;

        Scale = scale;
    }

    public void DisableScroll()
    {
        MapScroll.horizontal = false;
        MapScroll.vertical = false;
    }

    public void EnableScroll()
    {
        MapScroll.horizontal = true;
        MapScroll.vertical = true;
    }

    public void CheckBorders()
    {
        float MinY = -(Interface.Instance.UIHeight * 0.5f)+BottomOffset;
        float MaxY = Interface.Instance.UIHeight * 0.5f;
        float MinX = -(Interface.Instance.UIWidth * 0.5f);
        float MaxX = Interface.Instance.UIWidth * 0.5f;

        // Half-extents of the map after scaling; an edge is exposed when the map's edge lies
        // inside the UI bounds.
        float MapWidth = MapSize.x * 0.5f * Scale;
        float MapHeight = MapSize.y * 0.5f * Scale;

        Vector3 MapPos = ScrollTransform.localPosition;
        
        
	    // A gap below the map pins its bottom edge to MinY; the top test uses the original MapPos,
	    // so when both tests pass the top pin wins.
	    if ((MapPos.y-MapHeight)>=MinY)
	    {
	        ScrollTransform.localPosition = new Vector3(MapPos.x, MinY+MapHeight);
        }
        if ((MapPos.y + MapHeight) <= MaxY)
        {
            ScrollTransform.localPosition = new Vector3(MapPos.x, MaxY - MapHeight);
        }

        if ((MapPos.x -MapWidth) >= MinX)
        {
            ScrollTransform.localPosition = new Vector3(MinX + MapWidth, ScrollTransform.localPosition.y);
        }
        if ((MapPos.x + MapWidth) <= MaxX)
        {
            ScrollTransform.localPosition = new Vector3(MaxX - MapWidth, ScrollTransform.localPosition.y);
        }
       
    }

    private Vector3 FindBorderPos(Vector2 original,Vector2 mapPos,Vector2 dir)
    {

        float MinY = -(Interface.Instance.UIHeight * 0.5f) + BottomOffset;
        float MaxY = Interface.Instance.UIHeight * 0.5f;
        float MinX = -(Interface.Instance.UIWidth * 0.5f);
        float MaxX = Interface.Instance.UIWidth * 0.5f;

        float MapWidth = MapSize.x * 0.5f * Scale;
        float MapHeight = MapSize.y * 0.5f * Scale;

        Vector3 newPosition = mapPos;

        // Moving up can only expose the bottom edge, and moving down only the top edge.
        if (dir.y>0)
        {
	        if ((mapPos.y - MapHeight) >= MinY)
	        {
                newPosition = new Vector3(mapPos.x, MinY + MapHeight);
            }
        }
        else if (dir.y<0)
        {
            if ((mapPos.y + MapHeight) <= MaxY)
            {
                newPosition = new Vector3(mapPos.x, MaxY - MapHeight);
            }
        }

        // The horizontal test uses the position already corrected vertically.
        mapPos = newPosition;

	    if (dir.x > 0)
        {
	        if ((mapPos.x - MapWidth) >= MinX)
	        {
                newPosition = new Vector3(MinX + MapWidth, mapPos.y);
            }
        }
        else if (dir.x < 0)
        {
            if ((mapPos.x + MapWidth) <= MaxX)
            {
                newPosition = new Vector3(MaxX - MapWidth, mapPos.y);
            }
        }

        return newPosition;
    }

    public void OnScroll(Vector2 dir)
    {
        // The parameter is replaced by the ScrollRect velocity.
        dir = MapScroll.velocity;
        
        // A scroll faster than this threshold cancels the press.
        if (dir.magnitude > MainController.ScrollSencity)
        {
            AllowPress = false;
        }

        if (TutorialEngine.Instance.InProgress)
        {
            // Before step 20, the tutorial may continue only once the map rests within 1 unit of
            // where the first building would be centred.
            if (TutorialEngine.Instance.CurrentStep < 20)
            {
                Vector2 TargetMagnitude = (Vector2)BuildingObjects[0].transform.localPosition * -1f * Scale;
                Vector2 MapCenter = ScrollObject.transform.localPosition;
                Vector2 DestDir = new Vector2(TargetMagnitude.x - MapCenter.x, TargetMagnitude.y - MapCenter.y);

                Vector3 NewMagnitude = FindBorderPos(MapCenter, TargetMagnitude, DestDir.normalized);

                if (Vector3.Distance(ScrollObject.transform.localPosition, NewMagnitude) > 1)
                {
                    TutorialEngine.Instance.CanDo = false;
                }
                else
                {
                    TutorialEngine.Instance.CanDo = true;
                }
                
            }

        }
               
        float MinY = -(Interface.Instance.UIHeight * 0.5f) + BottomOffset;
        float MaxY = Interface.Instance.UIHeight * 0.5f;
        float MinX = -(Interface.Instance.UIWidth * 0.5f);
        float MaxX = Interface.Instance.UIWidth * 0.5f;

        float MapWidth = MapSize.x * 0.5f * Scale;
        float MapHeight = MapSize.y * 0.5f * Scale;

        Vector3 MapPos = ScrollObject.transform.localPosition;
       

        // Only the edge facing the drag direction is clamped, which is the same rule as
        // FindBorderPos but applied directly to the transform.
        if (dir.y>0)
        {

            if ((MapPos.y - MapHeight) >= MinY)
            {
                ScrollObject.transform.localPosition = new Vector3(MapPos.x, MinY + MapHeight);
            }
        }
        else if (dir.y<0)
        {
            if ((MapPos.y + MapHeight) <= MaxY)
            {
                ScrollObject.transform.localPosition = new Vector3(MapPos.x, MaxY - MapHeight);
            }
        }

	    MapPos= ScrollObject.transform.localPosition;

	    if (dir.x>0)
        {
        
            if ((MapPos.x - MapWidth) >= MinX)
            {
                ScrollObject.transform.localPosition = new Vector3(MinX + MapWidth, MapPos.y);
            }
        }
        else if (dir.x<0)
        {
            if ((MapPos.x + MapWidth) <= MaxX)
            {
                ScrollObject.transform.localPosition = new Vector3(MaxX - MapWidth, MapPos.y);
            }
        }
        
    }

    void Update ()
    {
	    if (Application.isMobilePlatform)
	    {
	        // On mobile, a press is allowed only while exactly one finger is down; with the mouse,
	        // each new click re-enables it.
	        if (Input.touchCount==1)
	        {
                AllowPress = true;
	        }
            else
            {
                AllowPress = false;
            }
	    }
        else
        {
           
	        if (Input.GetMouseButtonDown(0))
	        {
	            AllowPress = true;
	        }
        }
       

        

	    if (MapLoaded)
	    {
            // Runs every frame after load, so the map stays inside the bounds whatever moved it.
            NormalizeMapPosition();
	    }    


    }

    public void NormalizeMapPosition()
    {
        ScrollObject.transform.localPosition = NormalizePosition(ScrollObject.transform.localPosition);
    }

    public void FixedUpdate()
    {
        
        Building nearestCity = GetClosestActiveCity();
        
	    if (nearestCity!=null)
	    {
        
	        Vector3 TargetPosition= nearestCity.transform.position;
	        // The compass hides when the city is inside ScreenRect. During the tutorial it shows
	        // only from step 21; otherwise it points at the city.
	        if (ScreenRect.Contains(TargetPosition))
	        {
		        CompasArrow.SetVisible(false);
                return;
	        }
            else
	        {
	            if (TutorialEngine.Instance.InProgress)
	            {
	                if (TutorialEngine.Instance.CurrentStep>=21)
	                {
                        CompasArrow.UpdatePosition(TargetPosition);
                        CompasArrow.SetVisible(true);
	                }
	            }
	            else
	            {
                    CompasArrow.UpdatePosition(TargetPosition);
                    CompasArrow.SetVisible(true);
	            }

	        }
        }
	    else
	    {
	        CompasArrow.SetVisible(false);
	    }

    }

    public Vector3 NormalizePosition(Vector3 mapPos)
    {
        float MinY = -(Interface.Instance.UIHeight * 0.5f) + BottomOffset;
        float MaxY = Interface.Instance.UIHeight * 0.5f;
        float MinX = -(Interface.Instance.UIWidth * 0.5f);
        float MaxX = Interface.Instance.UIWidth * 0.5f;

        float MapWidth = MapSize.x * 0.5f * Scale;
        float MapHeight = MapSize.y * 0.5f * Scale;

       
        // Each test uses the result of the one before. For example, with UIHeight 1000,
        // BottomOffset 50, Scale 0.55 and MapSize.y 508, MapHeight is 139.7. At y 0 the first test
        // moves the map to -310.3, and the second test then moves it to 360.3.
        if ((mapPos.y - MapHeight) >= MinY)
        {
            mapPos = new Vector3(mapPos.x, MinY + MapHeight);
        }
	    if ((mapPos.y + MapHeight) <= MaxY)
        {
            mapPos = new Vector3(mapPos.x, MaxY - MapHeight);
        }


        if ((mapPos.x - MapWidth) >= MinX)
        {
            mapPos = new Vector3(MinX + MapWidth, mapPos.y);
        }
        if ((mapPos.x + MapWidth) <= MaxX)
        {
            mapPos = new Vector3(MaxX - MapWidth, mapPos.y);
        }
       
        return mapPos;
    }


    private GameObject GetSelectedObject()
    {

        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raycastResults);

        // Returns the first raycast hit that carries a MapObject, or null if none does.
        foreach (RaycastResult raycastRes in raycastResults)
        {
            if (raycastRes.gameObject.GetComponent<MapObject>())
            {
                return raycastRes.gameObject;
            }
        }

        return null;
    }

    public void OnPress()
    {
        // Panel buttons and the hint are hidden on every press, even when the press itself is
        // ignored.
        ManagePanel.Instance.HideButtons(true);
        HeroPanel.Instance.HideAddTeamHint();
        if (AllowPress)
        {
            GameObject selected = GetSelectedObject();

            if (selected != null)
            {
                selected.GetComponent<MapObject>().OnPress();
            }
        }
    }

}
