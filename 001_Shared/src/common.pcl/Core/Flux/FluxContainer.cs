/*
 * Keeps one collection per record type, keyed by the item's `Type`, with each collection tagged as
 * driver-owned or tractor-owned. `Make` builds a container for a `FluxOwner`: driver collections
 * get the owner's `DriverId` and tractor collections get its `Tractor`. Items then go in through
 * `Add`, which finds the target collection with `Locate`; items of an unregistered type are
 * dropped without error. `Clear` resets the sync and submit metadata and empties each collection
 * but keeps the registrations, while `Dispose` also drops the owner and the registrations.
 * `GetDriverCollections` and `GetTractorCollections` split the map by `OwnerType`.
 */
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Core.Flux
{
  public class FluxContainer : IDisposable
  {
    readonly Dictionary<Type, IFluxCollection> dictionaryOfCollections;
    /// <summary>
    /// The key is the type argument `T`, which is the item type, not the collection class. For
    /// example, `DutyMoment` maps to a `DutyMomentList`, so `Add(new DutyMoment())` lands in that
    /// list. Each type is registered once here, so the order of these calls does not affect lookup.
    /// </summary>
    public static FluxContainer Make(FluxOwner owner)
    {
      var result = new FluxContainer(owner);
      // Driver
      result.AddCollection<DutyMoment>(new DutyMomentList() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId });
      result.AddCollection<TimelineTractor>(new Timeline<TimelineTractor>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Tractor(s)" });
      result.AddCollection<TimelineCodriver>(new Timeline<TimelineCodriver>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "CoDriver" });
      result.AddCollection<TimelineSignature>(new Timeline<TimelineSignature>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Signature" });
      result.AddCollection<TimelinePreTrip>(new Timeline<TimelinePreTrip>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Pre-Trip" });
      result.AddCollection<TimelinePostTrip>(new Timeline<TimelinePostTrip>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Post-Trip" });
      result.AddCollection<TimelineEditedMoment>(new Timeline<TimelineEditedMoment>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Reason for editing committed log data" });
      result.AddCollection<TimelinePersonalUseRequest>(new Timeline<TimelinePersonalUseRequest>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Reason for Personal Use" });
      result.AddCollection<TimelineJurisdiction>(new Timeline<TimelineJurisdiction>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Jursisdiction" });
      result.AddCollection<TimelineNotation>(new Timeline<TimelineNotation>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Notation" });
      result.AddCollection<TimelineLocation>(new Timeline<TimelineLocation>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Location" });
      result.AddCollection<EditAuthorization2>(new EditAuthorizationList() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Edit Authorization" });
      result.AddCollection<TimelineLogin>(new Timeline<TimelineLogin>() { OwnerType = FluxOwnerType.Driver, DriverId = owner.DriverId, PrettyName = "Login or Logout" });
      // Tractor
      result.AddCollection<TimelineCrew>(new Timeline<TimelineCrew>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Crew" });
      result.AddCollection<TimelinePilot>(new Timeline<TimelinePilot>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Pilot" });
      result.AddCollection<TimelineShippingDocument>(new Timeline<TimelineShippingDocument>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Ship Docs" });
      result.AddCollection<TimelineSensorFailure>(new Timeline<TimelineSensorFailure>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Sensor Failures" });
		 result.AddCollection<TimelineTrailer>(new Timeline<TimelineTrailer>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Trailer(s)" });
		 // `Trail` and `VehicleDefectList` are given no `PrettyName`, unlike the timelines around
		 // them.
		 result.AddCollection<Breadcrumb>(new Trail() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor });
		 result.AddCollection<VehicleDefect>(new VehicleDefectList { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor });
		 result.AddCollection<TimelinePersonalUse>(new Timeline<TimelinePersonalUse>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Personal Use" });
		 result.AddCollection<TimelineAutoDutyChangeMarker>(new Timeline<TimelineAutoDutyChangeMarker>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "AutoDuty Change Marker" });
		 result.AddCollection<TimelinePower>(new Timeline<TimelinePower>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Power" });
		 result.AddCollection<TimelineCan>(new Timeline<TimelineCan>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "CAN Bus" });
		 result.AddCollection<TimelineGps>(new Timeline<TimelineGps>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "GPS" });
		 result.AddCollection<TimelineReboot>(new Timeline<TimelineReboot>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "Reboot" });
		 result.AddCollection<TimelineRtc>(new Timeline<TimelineRtc>() { OwnerType = FluxOwnerType.Tractor, TractorNumber = owner.Tractor, PrettyName = "RTC" });
      return result;
    }

    /// <summary>
    /// Set only by the constructor and nulled by `Dispose`.
    /// </summary>
    public FluxOwner FluxOwner { get; private set; }
    public int FluxVersion { get; set; }
    public int DeviceSerialNumber { get; set; }
    public string EthernetMac { get; set; }
    public string Ssid { get; set; }

    /// <summary>
    /// Holds its own value, separate from the owner's `Tractor` that `Make` hands to the tractor
    /// collections; neither the constructor nor `Clear` sets it.
    /// </summary>
    public string TractorNumber { get; set; }

    public DateTime LatestSync { get; set; }                // This is the last DateTime that a mobile device was read from.

    public DateTime LatestEldSync { get; set; }     // This is the last DateTime that an ELD device was read from, which was after the last mobile device reading.
    public SubmitReceipt LatestSubmitRecord { get; set; }         // The last submitted record pack
    /// <summary>
    /// Falls back to `DateTime.MinValue` when no receipt exists, so "never submitted" compares as
    /// earlier than any real submit time.
    /// </summary>
    public DateTime LatestSubmit
    {
      get
      {
        return LatestSubmitRecord != null ? LatestSubmitRecord.SubmittedUtc : DateTime.MinValue;
      }
    }

    /// <summary>
    /// With no receipt this returns `DateTime.MinValue`, which is already in the past for any real
    /// clock reading.
    /// </summary>
    public DateTime NextRequiredSubmit
    {
      get
      {
        if(LatestSubmitRecord != null)
        {
          return LatestSubmitRecord.NextRequiredSubmitUtc;
        }
        return DateTime.MinValue;
      }
    }

    /// <summary>
    /// The constructor does not set this, so it starts at `default(DateTime)`, which equals the
    /// `DateTime.MinValue` that `Clear` restores.
    /// </summary>
    public DateTime Boundary { get; set; }

    /// <summary>
    /// Same as `Locate`: an unregistered type yields null rather than throwing.
    /// </summary>
    public IFluxCollection this[Type type]
    {
      get
      {
        return Locate(type);
      }
    }

    /// <summary>
    /// A container built directly, rather than through `Make`, has no collections. `AddCollection`
    /// is private, so every `Add` on such a container is silently ignored.
    /// </summary>
    public FluxContainer(FluxOwner owner)
    {
      FluxOwner = owner;
      dictionaryOfCollections = new Dictionary<Type, IFluxCollection>();
      FluxVersion = 0;
      LatestSubmitRecord = null;
      LatestSync = DateTime.MinValue;
    }

    /// <summary>
    /// Each collection is cleared before the map is emptied. Collections still referenced
    /// elsewhere, for example through a dictionary returned by `GetDriverCollections`, end up empty
    /// too.
    /// </summary>
    public void Dispose()
    {
      FluxOwner = null;
      foreach(var x in dictionaryOfCollections)
      {
        x.Value.Clear();
      }
      dictionaryOfCollections.Clear();
    }

    /// <summary>
    /// The first registration for a type wins; a later call with the same `T` is ignored rather
    /// than throwing or replacing it.
    /// </summary>
    void AddCollection<T>(IFluxCollection fluxCollection)
    {
      if(!dictionaryOfCollections.ContainsKey(typeof(T)))
      {
        dictionaryOfCollections.Add(typeof(T), fluxCollection);
      }
    }

    /// <summary>
    /// Lookup is by exact `Type` equality, with no base-type or interface matching.
    /// `Locate(typeof(object))` finds nothing even though object-derived types are registered.
    /// </summary>
    public IFluxCollection Locate(Type type)
    {
      if(dictionaryOfCollections.ContainsKey(type))
      {
        return dictionaryOfCollections[type];
      }
      return null;
    }
    public IFluxCollection Locate<T>()
    {
      if(dictionaryOfCollections.ContainsKey(typeof(T)))
      {
        return dictionaryOfCollections[typeof(T)];
      }
      return null;
    }
    /// <summary>
    /// Suits callers that only hold the item's runtime `Type`, such as `item.GetType()`.
    /// </summary>
    public void Add(Type objectType, object item)
    {
      var collection = Locate(objectType);
      if(collection == null)
      {
        return;
      }
      collection.Add(item);
    }
    /// <summary>
    /// Routes by the static type `T`, not the runtime type. `Add&lt;object&gt;(moment)` is dropped
    /// even though `DutyMoment` is registered.
    /// </summary>
    public void Add<T>(T item)
    {
      var collection = Locate<T>();
      if (collection == null)
      {
        return;
      }
      collection.Add(item);
    }

    /// <summary>
    /// Registrations and `FluxOwner` survive, so the same container can be refilled after a reset.
    /// </summary>
    public void Clear()
    {
      FluxVersion = 0;
      DeviceSerialNumber = 0;
      EthernetMac = "";
      Ssid = "";
      this.LatestSubmitRecord = null;
      LatestSync = DateTime.MinValue;
      Boundary = DateTime.MinValue;
      foreach (var x in dictionaryOfCollections)
      {
        x.Value.Clear();
      }
    }

    /// <summary>
    /// Returns a new dictionary on each call. Changing that dictionary does not affect the
    /// container, but the collection objects in it are shared.
    /// </summary>
    public Dictionary<Type, IFluxCollection> GetDriverCollections()
    {
      return dictionaryOfCollections.Where(kv => kv.Value.OwnerType == FluxOwnerType.Driver).ToDictionary(pair => pair.Key, pair => pair.Value);
    }
    public Dictionary<Type, IFluxCollection> GetTractorCollections()
    {
      return dictionaryOfCollections.Where(kv => kv.Value.OwnerType == FluxOwnerType.Tractor).ToDictionary(pair => pair.Key, pair => pair.Value);
    }
  }
}
