/*
 * Spawns Station objects from a GameObjectPool, keeps them in a list, and applies bulk operations
 * over that list: asset notification, hearability, offset resets and playing flags. Start clears
 * the pool and subscribes ResetOffsets to TimeLoopManager.loopEvent, so each time loop resets the
 * station clips. GetClosestStation is the lookup TunerManager uses to decide which station a
 * frequency lands on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(GameObjectPool))]
public class StationManager : MonoBehaviour {
    private static StationManager instance;
    private GameObjectPool stationsPool;

    [HideInInspector]
    public List<Station> stations;
    public AudioMixer defaultMixer;

    public static StationManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// stationsPool is only assigned here, so Init, ClearStations and AddStation need Start to have
    /// run first.
    /// </summary>
    void Start() {
        // init components
        stationsPool = GetComponent<GameObjectPool>();
        ClearStations();

        // when looping, reset station clips to time 0
        TimeLoopManager.loopEvent.AddListener(ResetOffsets);
    }

    public void Init() {
        ClearStations();
    }

    public void ClearStations() {
        // despawn all stations that are currently spawned
        stationsPool.UnspawnAll();
        // A new list replaces the old one, so a caller still holding the previous list keeps the
        // despawned stations.
        stations = new List<Station>();
    }

    /// <summary>
    /// Spawns and initialises the station before adding it; the list is not sorted, and
    /// GetClosestStation scans every entry.
    /// </summary>
    public Station AddStation(string starterId, string id, float frequency, bool audiomatic = false, StationScriptableObject scriptableObjectOverride = null) {
        var s = CreateStationObject(starterId, id, frequency, audiomatic, scriptableObjectOverride);
        stations.Add(s);
        return s;
    }

    Station CreateStationObject(string starterId, string id, float frequency, bool audiomatic, StationScriptableObject scriptableObjectOverride) {
        var spawnedStation = stationsPool.Spawn();
        var stationObject = spawnedStation.GetComponent<Station>();
        stationObject.Init(starterId, id, frequency, audiomatic, scriptableObjectOverride);
        return stationObject;
    }

    void Update() {
    }

    public void OnAssetsLoaded() {
        foreach(var station in stations) {
            station.OnAssetsLoaded();
        }
    }

    /// <summary>
    /// Passing null, as TunerManager does when nothing is in range, silences every station whose id
    /// is not null.
    /// </summary>
    public void SetUnhearableExcept(string id) {
        foreach(var station in stations) {
            if(station.id != id) {
                station.SetHearable(false);
            }
        }
    }

    public void ResetOffsets() {
        foreach(var station in stations) {
            station.ResetOffset();
        }
    }

    public void PlayAll() {
        foreach(var station in stations) {
            station.playing = true;
        }
    }

    public void StopAll() {
        foreach(var station in stations) {
            station.playing = false;
        }
    }

    /// <summary>
    /// Audiomatic stations are set to not playing, all others to playing.
    /// </summary>
    public void PlayAllNonAudiomatics() {
        foreach(var station in stations) {
            station.playing = !station.audiomatic;
        }
    }

    public struct StationReception {
        public float delta;
        public Station station;

        public StationReception(float delta, Station station) {
            this.delta = delta;
            this.station = station;
        }
    }

    /// <summary>
    /// Linear scan for the smallest absolute frequency difference; the strict &lt; keeps the
    /// earlier station on a tie. Because minDiff starts at 999, an empty list, or stations all 999
    /// or more away, gives a null station with delta 999. For example, stations at 88 and 92 with
    /// frequency 91 give delta 1 and the 92 station.
    /// </summary>
    public StationReception GetClosestStation(float frequency) {
        Station bestGuessStation = null;
        float minDiff = 999;

        foreach(var potentialStation in stations) {
            float potentialDiff = Mathf.Abs(potentialStation.frequency - frequency);

            if(potentialDiff < minDiff) {
                bestGuessStation = potentialStation;
                minDiff = potentialDiff;
            }
        }

        return new StationReception(minDiff, bestGuessStation);
    }
}
