/*
 * Stores flux records per owner (a driver id, a tractor string, or a driver-and-tractor pair) in a
 * FluxOwnerRegistry, and builds one merged "perspective" container for a single driver.
 * ChangePerspective clears that container and walks the driver's tractor timeline. For each
 * tractor setting it copies that tractor's collections over the span the setting covers. It then
 * copies the driver's own collections and sets the device and sync values. Every read-only
 * property reads the perspective container, so it shows only the state from the last
 * ChangePerspective call. Add and the Set methods write only to the registry, so their data
 * appears in those properties after ChangePerspective runs again.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Core.Flux;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Core
{
  public class EobrFlux : IDisposable
  {
    /// <summary>
    /// Per-owner storage; the indexer takes a driver id, a tractor string, or both, and all Add,
    /// Locate and Set calls write or read here.
    /// </summary>
    private FluxOwnerRegistry fluxOwnerRegistry;
    /// <summary>
    /// Merged view filled only by ChangePerspective; every public property from FluxVersion to
    /// Login reads from it rather than from the registry.
    /// </summary>
    private FluxContainer perspectiveFluxContainer; 

    public EobrFlux()
    {
      fluxOwnerRegistry = new FluxOwnerRegistry();
      perspectiveFluxContainer = FluxContainer.Make(FluxOwner.Make(-1, "!!!"));
    }

    /// <summary>
    /// Disposes both containers and nulls the fields, so any member called after Dispose
    /// dereferences null.
    /// </summary>
    public void Dispose()
    {
      fluxOwnerRegistry.Dispose();
      fluxOwnerRegistry = null;
      perspectiveFluxContainer.Dispose();
      perspectiveFluxContainer = null;
    }

    /// <summary>
    /// FluxVersion, DeviceSerialNumber, DeviceEthernetMac and Ssid are copied from the current
    /// tractor's container by SetFluxProperties.
    /// </summary>
    public int FluxVersion
    {
      get { return perspectiveFluxContainer.FluxVersion; }
    }

    public int DeviceSerialNumber
    {
      get { return perspectiveFluxContainer.DeviceSerialNumber; }
    }

    public string DeviceEthernetMac
    {
      get { return perspectiveFluxContainer.EthernetMac; }
    }

    public string Ssid
    {
      get { return perspectiveFluxContainer.Ssid; }
    }

    /// <summary>
    /// Holds whichever of the tractor's or the driver's receipt has the later LatestSubmit, as
    /// chosen in SetFluxProperties.
    /// </summary>
    public SubmitReceipt LatestSubmitRecord
    {
      get { return perspectiveFluxContainer.LatestSubmitRecord; }
    }

    public DateTime LatestSubmit
    {
      get { return perspectiveFluxContainer.LatestSubmit; }
    }

    public DateTime NextRequiredSubmit
    {
      get { return perspectiveFluxContainer.NextRequiredSubmit; }
    }

    public DateTime LatestSynch
    {
      get { return perspectiveFluxContainer.LatestSync; }
    }

    /// <summary>
    /// Set to the driver container's LatestSync, not the merged LatestSync.
    /// </summary>
    public DateTime Boundary
    {
      get { return perspectiveFluxContainer.Boundary; }
    }

    /// <summary>
    /// Each collection property casts the IFluxCollection from Locate&lt;T&gt; to its concrete list
    /// or timeline type; the explicit cast throws InvalidCastException if the container stores
    /// another type for T.
    /// </summary>
    public DutyMomentList DutyMoments
    {
      get { return (DutyMomentList)perspectiveFluxContainer.Locate<DutyMoment>(); }
    }

    public Timeline<TimelineShippingDocument> ShippingDocs
    {
      get { return (Timeline<TimelineShippingDocument>)perspectiveFluxContainer.Locate<TimelineShippingDocument>(); }
    }

    public Timeline<TimelineSensorFailure> SensorFailures
    {
      get { return (Timeline<TimelineSensorFailure>)perspectiveFluxContainer.Locate<TimelineSensorFailure>(); }
    }

    public Timeline<TimelineTractor> Tractors
    {
      get { return (Timeline<TimelineTractor>)perspectiveFluxContainer.Locate<TimelineTractor>(); }
    }

    public Timeline<TimelineTrailer> Trailers
    {
      get { return (Timeline<TimelineTrailer>)perspectiveFluxContainer.Locate<TimelineTrailer>(); }
    }

    public Timeline<TimelineCodriver> Codrivers
    {
      get { return (Timeline<TimelineCodriver>)perspectiveFluxContainer.Locate<TimelineCodriver>(); }
    }

    public Timeline<TimelineSignature> Signatures
    {
      get { return (Timeline<TimelineSignature>)perspectiveFluxContainer.Locate<TimelineSignature>(); }
    }

    public Timeline<TimelinePreTrip> PreTrips
    {
      get { return (Timeline<TimelinePreTrip>)perspectiveFluxContainer.Locate<TimelinePreTrip>(); }
    }

    public Timeline<TimelinePostTrip> PostTrips
    {
      get { return (Timeline<TimelinePostTrip>)perspectiveFluxContainer.Locate<TimelinePostTrip>(); }
    }

    public Timeline<TimelineCrew> Crews
    {
      get { return (Timeline<TimelineCrew>)perspectiveFluxContainer.Locate<TimelineCrew>(); }
    }

    public Timeline<TimelinePilot> Pilots
    {
      get { return (Timeline<TimelinePilot>)perspectiveFluxContainer.Locate<TimelinePilot>(); }
    }

    public Timeline<TimelinePersonalUse> PersonalUses
    {
      get { return (Timeline<TimelinePersonalUse>)perspectiveFluxContainer.Locate<TimelinePersonalUse>(); }
    }

    public Timeline<TimelineEditedMoment> EditedMoments
    {
      get { return (Timeline<TimelineEditedMoment>)perspectiveFluxContainer.Locate<TimelineEditedMoment>(); }
    }

    public Timeline<TimelineJurisdiction> Jurisdictions
    {
      get { return (Timeline<TimelineJurisdiction>)perspectiveFluxContainer.Locate<TimelineJurisdiction>(); }
    }

    public Timeline<TimelineNotation> Notations
    {
      get { return (Timeline<TimelineNotation>)perspectiveFluxContainer.Locate<TimelineNotation>(); }
    }

    public Timeline<TimelineLocation> Locations
    {
      get { return (Timeline<TimelineLocation>)perspectiveFluxContainer.Locate<TimelineLocation>(); }
    }

    public Timeline<TimelinePersonalUseRequest> PersonalUseRequests
    {
      get { return (Timeline<TimelinePersonalUseRequest>)perspectiveFluxContainer.Locate<TimelinePersonalUseRequest>(); }
    }

    public Trail Trail
    {
      get { return (Trail)perspectiveFluxContainer.Locate<Breadcrumb>(); }
    }

    public List<Breadcrumb> Waypoints
    {
      get { return Trail.ToList(); }
    }

    public VehicleDefectList VehicleDefects
    {
      get { return (VehicleDefectList)perspectiveFluxContainer.Locate<VehicleDefect>(); }
    }

    public EditAuthorizationList EditAuthorizations
    {
      get { return (EditAuthorizationList)perspectiveFluxContainer.Locate<EditAuthorization2>(); }
    }

    public Timeline<TimelineAutoDutyChangeMarker> AutoDutyChangeMarkers
    {
      get { return (Timeline<TimelineAutoDutyChangeMarker>)perspectiveFluxContainer.Locate<TimelineAutoDutyChangeMarker>(); }
    }

    public Timeline<TimelinePower> Power
    {
      get { return (Timeline<TimelinePower>)perspectiveFluxContainer.Locate<TimelinePower>(); }
    }

    public Timeline<TimelineCan> Can
    {
      get { return (Timeline<TimelineCan>)perspectiveFluxContainer.Locate<TimelineCan>(); }
    }

    public Timeline<TimelineGps> Gps
    {
      get { return (Timeline<TimelineGps>)perspectiveFluxContainer.Locate<TimelineGps>(); }
    }

    public Timeline<TimelineReboot> Reboot
    {
      get { return (Timeline<TimelineReboot>)perspectiveFluxContainer.Locate<TimelineReboot>(); }
    }

    public Timeline<TimelineRtc> Rtc
    {
      get { return (Timeline<TimelineRtc>)perspectiveFluxContainer.Locate<TimelineRtc>(); }
    }

    public Timeline<TimelineLogin> Login
    {
      get { return (Timeline<TimelineLogin>)perspectiveFluxContainer.Locate<TimelineLogin>(); }
    }

    /// <summary>
    /// Reads from the perspective container; the Locate overloads below read the registry instead.
    /// </summary>
    public IFluxCollection GetCollection<T>()
    {
      return perspectiveFluxContainer.Locate<T>();
    }

    public FluxContainer TractorContainer(string tractor)
    {
      return fluxOwnerRegistry[tractor];
    }

    public FluxContainer DriverContainer(int driverId)
    {
      return fluxOwnerRegistry[driverId];
    }

    /// <summary>
    /// CurrentDriverId, CurrentTractor and MinimumSynchTime are assigned only by ChangePerspective.
    /// </summary>
    public int CurrentDriverId { get; private set; }

    public string CurrentTractor { get; private set; }

    public DateTime MinimumSynchTime { get; private set; }

    /// <summary>
    /// Writes into the registry's driver-and-tractor container; the perspective properties do not
    /// see the item until ChangePerspective is called again.
    /// </summary>
    public void Add<T>(int driverId, string tractor, T item)
    {
      fluxOwnerRegistry[driverId, tractor].Add(item);
    }

    public void Add(Type objectType, int driverId, string tractor, object item)
    {
      fluxOwnerRegistry[driverId, tractor].Add(objectType, item);
    }

    public IFluxCollection Locate(Type objectType, int driverId, string tractor)
    {
      return fluxOwnerRegistry[driverId, tractor].Locate(objectType);
    }

    public IFluxCollection Locate<T>(int driverId, string tractor)
    {
      return fluxOwnerRegistry[driverId, tractor].Locate<T>();
    }

    /// <summary>
    /// The three setters write to the driver-and-tractor container; SetFluxProperties reads sync
    /// and submit values from the single-key driver and tractor containers.
    /// </summary>
    public void SetLatestSync(int driverId, string tractor, DateTime timestamp)
    {
      fluxOwnerRegistry[driverId, tractor].LatestSync = timestamp;
    }

    public void SetLatestEldSync(int driverId, string tractor, DateTime timestamp)
    {
      fluxOwnerRegistry[driverId, tractor].LatestEldSync = timestamp;
    }

    public void SetLatestSubmit(int driverId, string tractor, SubmitReceipt submit)
    {
      fluxOwnerRegistry[driverId, tractor].LatestSubmitRecord = submit;
    }

    /// <summary>
    /// Returns the value of the last setting in the driver's tractor timeline, or null when there
    /// is none; an empty value marks a span with no tractor.
    /// </summary>
    public string GetCurrentTractor(int driverId)
    {
      var t = ((Timeline<TimelineTractor>)fluxOwnerRegistry[driverId].Locate<TimelineTractor>()).LastSetting();
      return t?.Value;
    }

    /// <summary>
    /// Returns the later of the driver's and the tractor's LatestSync; on a tie the tractor's value
    /// is returned, which is the same instant.
    /// </summary>
    public DateTime GetLatestSynch(int driverId, string tractor)
    {
      var personal = fluxOwnerRegistry[driverId].LatestSync;
      var truck = fluxOwnerRegistry[tractor].LatestSync;
      return personal > truck ? personal : truck;
    }

    public void SetDeviceProperties(int fluxVersion, int serialNumber, string ethernetMac, string ssid, string tractorNumber, int driverId, string tractor)
    {
      SetDeviceProperties(fluxVersion, serialNumber, ethernetMac, ssid, tractorNumber, fluxOwnerRegistry[driverId, tractor]);
    }

    private void SetDeviceProperties(int fluxVersion, int serialNumber, string ethernetMac, string ssid, string tractorNumber, FluxContainer container)
    {
      container.FluxVersion = fluxVersion;
      container.DeviceSerialNumber = serialNumber;
      container.EthernetMac = ethernetMac;
      container.Ssid = ssid;
      container.TractorNumber = tractorNumber;
    }

    /// <summary>
    /// Empties the registry and the perspective but leaves CurrentDriverId, CurrentTractor and
    /// MinimumSynchTime as they were.
    /// </summary>
    public void Clear()
    {
      fluxOwnerRegistry.Clear();
      perspectiveFluxContainer.Clear();
    }

    public void ChangePerspective(int currentDriverId)
    {
      ChangePerspective(currentDriverId, DateTime.MinValue);
    }

    /// <summary>
    /// The tractor comes from the driver's last tractor setting and may be null or empty.
    /// </summary>
    public void ChangePerspective(int currentDriverId, DateTime minimumSynchTime)
    {
      var currentTractor = GetCurrentTractor(currentDriverId);
      ChangePerspective(currentDriverId, currentTractor, minimumSynchTime);
    }

    /// <summary>
    /// The three properties are assigned before the rebuild because FilterFluxForDriver reads
    /// CurrentTractor. Clearing first keeps records from the previous perspective out. Tractor
    /// collections are built before driver collections, and the device and sync values come last.
    /// </summary>
    public void ChangePerspective(int currentDriverId, string currentTractor, DateTime minimumSynchTime)
    {
      CurrentDriverId = currentDriverId;
      CurrentTractor = currentTractor;
      MinimumSynchTime = minimumSynchTime;

      ClearPerspective();
      BuildTruckDependentSettingsForDriver(currentDriverId);
      // Passes the full DateTime range, so driver collections are not cut to a time window here.
      FilterFluxForDriver(currentDriverId, DateTime.MinValue, DateTime.MaxValue);

      SetFluxProperties(currentDriverId, currentTractor);
    }

    /// <summary>
    /// Device values come only from the tractor's container, and LatestEldSync only from the
    /// driver's. LatestSync takes the later of the two, with ties going to the tractor. For
    /// example, tractor 10:00 and driver 09:00 give LatestSync 10:00 and Boundary 09:00.
    /// </summary>
    private void SetFluxProperties(int currentDriverId, string currentTractor)
    {
      var truckId = fluxOwnerRegistry[currentTractor];
      var driverId = fluxOwnerRegistry[currentDriverId];

      SetDeviceProperties(truckId.FluxVersion, truckId.DeviceSerialNumber, truckId.EthernetMac, truckId.Ssid, truckId.TractorNumber, this.perspectiveFluxContainer);

      this.perspectiveFluxContainer.LatestSync = truckId.LatestSync >= driverId.LatestSync ? truckId.LatestSync : driverId.LatestSync;
      this.perspectiveFluxContainer.LatestEldSync = driverId.LatestEldSync;
      this.perspectiveFluxContainer.LatestSubmitRecord = truckId.LatestSubmit >= driverId.LatestSubmit ? truckId.LatestSubmitRecord : driverId.LatestSubmitRecord;
      this.perspectiveFluxContainer.Boundary = driverId.LatestSync;
    }

    private void ClearPerspective()
    {
      this.perspectiveFluxContainer.Clear();
    }

    /// <summary>
    /// NextSetting takes no argument, so the timeline keeps the walk's position between calls. With
    /// no settings it returns before SetTractorNumberForItsTimelines. Example: T1 at 08:00, "" at
    /// 12:00 and T2 at 13:00 filter T1 from 08:00 to 12:00 and add clear markers at 12:00. T2 is
    /// then filtered from 13:00 to DateTime.MaxValue.
    /// </summary>
    private void BuildTruckDependentSettingsForDriver(int globalDriverId)
    {
      var tractorTimeline = (Timeline<TimelineTractor>)fluxOwnerRegistry[globalDriverId].Locate<TimelineTractor>();
      var nextSetting = tractorTimeline.FirstSetting();
      if (nextSetting == null)
      {
        return;
      }
      // Only a leading empty setting is skipped, so the walk adds no clear markers before the
      // first tractor.
      if (nextSetting.Value == "")
      {
        nextSetting = tractorTimeline.NextSetting();
      }
      while (nextSetting != null)
      {
        // An empty value is turned into "None", which is also the tractor number written on the
        // clear markers.
        var tractorNumber = nextSetting.Value == "" ? "None" : nextSetting.Value;
        if (tractorNumber == "None")
        {
          ClearDriversTruckRelatedSettingsAt(tractorNumber, nextSetting.TimestampUtc);
          nextSetting = tractorTimeline.NextSetting();
        }
        else
        {
          // The following setting is read first because its timestamp ends the current tractor's
          // span; the last tractor runs to DateTime.MaxValue.
          var following = tractorTimeline.NextSetting();
          var endingBefore = following == null ? DateTime.MaxValue : following.TimestampUtc;
          this.FilterFluxForTractor(globalDriverId, tractorNumber, nextSetting.TimestampUtc, endingBefore);
          nextSetting = following;
        }
      }

      SetTractorNumberForItsTimelines(globalDriverId);
    }

    /// <summary>
    /// For each tractor collection that reports ShouldClearOnNoTractor, adds a new entry with an
    /// empty value at the no-tractor timestamp. Activator needs the collection's key type to have a
    /// public parameterless constructor and to derive from TimelineValueBase, or creation or the
    /// cast throws.
    /// </summary>
    private void ClearDriversTruckRelatedSettingsAt(string tractorNumber, DateTime timestampUtc)
    {
      foreach (var collection in perspectiveFluxContainer.GetTractorCollections())
      {
        if (collection.Value.ShouldClearOnNoTractor())
        {
          var v = (TimelineValueBase)Activator.CreateInstance(collection.Key);
          v.CommittedUtc = DateTime.UtcNow;
          v.TimestampUtc = timestampUtc;
          v.TractorNumber = tractorNumber;
          v.Value = "";
          collection.Value.Add(v);
        }
      }
    }

    /// <summary>
    /// For each driver collection, sets DriverId and adds all of the driver's own records. It then
    /// adds the driver-and-CurrentTractor records committed on or after the driver's LatestEldSync.
    /// Any exception from LimitByTimestampRange is caught and ignored, and the loop moves on to the
    /// next collection.
    /// </summary>
    private void FilterFluxForDriver(int currentDriverId, DateTime startingAt, DateTime endingBefore)
    {
      foreach (var collection in perspectiveFluxContainer.GetDriverCollections())
      {
        collection.Value.DriverId = currentDriverId;
        collection.Value.AddRange(fluxOwnerRegistry[currentDriverId].Locate(collection.Key).AllRecords(collection.Key));
        var items = fluxOwnerRegistry[currentDriverId, this.CurrentTractor].Locate(collection.Key).CommittedOnOrAfter(collection.Key, fluxOwnerRegistry[currentDriverId].LatestEldSync);
        collection.Value.AddRange(items);
        try
        {
          collection.Value.LimitByTimestampRange(collection.Key, startingAt, endingBefore);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Adds the driver's own records of each tractor-kind collection, plus this tractor's records
    /// committed on or after the driver's LatestSync. It then limits the whole collection to the
    /// given span; unlike the driver version, exceptions here propagate.
    /// </summary>
    private void FilterFluxForTractor(int currentDriverId, string tractorNumber, DateTime startingAt, DateTime endingBefore)
    {
      foreach (var collection in perspectiveFluxContainer.GetTractorCollections())
      {

        collection.Value.AddRange(fluxOwnerRegistry[currentDriverId].Locate(collection.Key).AllRecords(collection.Key));
        collection.Value.AddRange(fluxOwnerRegistry[tractorNumber].Locate(collection.Key).CommittedOnOrAfter(collection.Key, fluxOwnerRegistry[currentDriverId].LatestSync));
        collection.Value.LimitByTimestampRange(collection.Key, startingAt, endingBefore);
      }
    }

    /// <summary>
    /// Stamps every tractor collection with the driver's last tractor value, or "" when the driver
    /// has no tractor settings.
    /// </summary>
    private void SetTractorNumberForItsTimelines(int currentDriverId)
    {
      var latestTractor = ((Timeline<TimelineTractor>)fluxOwnerRegistry[currentDriverId].Locate<TimelineTractor>()).LastSetting();
      var tractorNumber = latestTractor == null ? "" : latestTractor.Value;
      foreach (var collection in perspectiveFluxContainer.GetTractorCollections())
      {
        collection.Value.TractorNumber = tractorNumber;
      }
    }

    /// <summary>
    /// Checks the pair (globalDriverId, ""); IsTractorDataLoaded checks the pair (0, tractor).
    /// </summary>
    public bool IsDriverPersonalHistoryLoaded(int globalDriverId)
    {
      return fluxOwnerRegistry.ContainerExists(globalDriverId, "");
    }

    public bool IsTractorDataLoaded(string tractor)
    {
      return fluxOwnerRegistry.ContainerExists(0, tractor);
    }

    /// <summary>
    /// Reads the pilot setting in force at timestamp from the perspective. It returns 0 when there
    /// is none or its value is not an integer: "17" gives 17, "abc" gives 0.
    /// </summary>
    public int LookupPilot(DateTime timestamp)
    {
      var pilot = Pilots.SettingAt(timestamp);
      if (pilot == null)
      {
        return 0;
      }
      var value = 0;
      if (Int32.TryParse(pilot.Value, out value))
      {
        return value;
      }
      return 0;
    }
  }
}
