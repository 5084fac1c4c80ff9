// Stand-in for the Baidu location SDK (Com.Baidu.Location): the client hands the device's current
// position, as the device reports it, to its listeners.
using System.Collections.Generic;
using Android.Content;
using StandIn;

namespace Com.Baidu.Location
{
    public class BDLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string LocationDescribe { get; set; }
    }

    public abstract class BDAbstractLocationListener
    {
        public abstract void OnReceiveLocation(BDLocation location);
    }

    /// <summary>The options are taken and change nothing: positions come as the device reports them.</summary>
    public class LocationClientOption
    {
        public enum LocationMode
        {
            HightAccuracy,
        }

        public string CoorType { get; set; }
        public int ScanSpan { get; set; }

        public void SetLocationMode(LocationMode mode) { }
        public void SetIsNeedAddress(bool value) { }
        public void SetIsNeedLocationDescribe(bool value) { }
        public void SetNeedDeviceDirect(bool value) { }
        public void SetIgnoreKillProcess(bool value) { }
        public void SetIsNeedLocationPoiList(bool value) { }
        public void SetIgnoreCacheException(bool value) { }
        public void SetOpenAutoNotifyMode() { }
    }

    public class LocationClient
    {
        internal static readonly List<LocationClient> Started = new List<LocationClient>();
        private readonly List<BDAbstractLocationListener> listeners = new List<BDAbstractLocationListener>();

        public LocationClient(Context context) { }

        public LocationClientOption LocOption { get; set; }

        public bool IsStarted { get; private set; }

        public void RegisterLocationListener(BDAbstractLocationListener listener)
        {
            listeners.Add(listener);
        }

        public void Start()
        {
            IsStarted = true;
            lock (Started) Started.Add(this);
            Deliver();
        }

        /// <summary>0 when the request is taken, 1 when the client is not started.</summary>
        public int RequestLocation()
        {
            if (!IsStarted) return 1;
            Deliver();
            return 0;
        }

        /// <summary>Hands the device's position, once one is known, to every listener.</summary>
        internal void Deliver()
        {
            var position = Device.Position;
            if (position == null) return;
            foreach (var listener in listeners.ToArray())
            {
                listener.OnReceiveLocation(position);
            }
        }
    }
}
