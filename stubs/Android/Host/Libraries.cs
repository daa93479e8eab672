// Stand-in for Google Play Services maps, Picasso and OkHttp: the map keeps its markers and camera;
// Picasso loads http(s) URLs over OkHttp's client, file: paths from disk and drawables by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"({Latitude},{Longitude})");
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position)
        {
            Position = position;
        }

        public LatLng Position { get; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public LatLng Target { get; private set; }
        public float Zoom { get; private set; }

        public static Builder InvokeBuilder() => new Builder();

        public class Builder : Java.Lang.Object
        {
            readonly CameraPosition _position = new CameraPosition();

            public Builder Target(LatLng target) { _position.Target = target; return this; }

            public Builder Zoom(float zoom) { _position.Zoom = zoom; return this; }

            public CameraPosition Build() => _position;
        }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraPosition Position { get; set; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new CameraUpdate { Position = position };
    }

    public class GoogleMap : Java.Lang.Object
    {
        internal readonly List<Marker> Markers = new List<Marker>();
        internal CameraPosition Camera;

        public interface ICancelableCallback
        {
            void OnFinish();
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Position);
            Markers.Add(marker);
            return marker;
        }

        /// <summary>The camera arrives once the duration has passed.</summary>
        public async void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            // The camera jumps to the target once the delay ends, with no positions in between,
            // whereas Google's map moves it gradually during the animation.
            await Task.Delay(durationMs);
            Camera = update.Position;
            callback?.OnFinish();
        }
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new MapView(Activity, _map);

        public void GetMapAsync(IOnMapReadyCallback callback) => Host.MainLooper.Post(_ => callback.OnMapReady(_map), null);

        class MapView : View
        {
            readonly GoogleMap _map;

            public MapView(Context context, GoogleMap map) : base(context)
            {
                _map = map;
            }

            protected override string State()
                => " markers=[" + string.Join(", ", _map.Markers.Select(m => m.Position)) + "]"
                   + (_map.Camera == null ? "" : $" camera={_map.Camera.Target} zoom={_map.Camera.Zoom.ToString(CultureInfo.InvariantCulture)}");
        }
    }
}

namespace Square.OkHttp
{
    public class Cache : Java.Lang.Object
    {
        /// <summary>
        /// Directory and size are ignored and nothing is cached, unlike OkHttp, whose Cache stores
        /// responses on disk in that directory.
        /// </summary>
        public Cache(Java.IO.File directory, long maxSize)
        {
        }
    }

    public class OkHttpClient : Java.Lang.Object
    {
        internal HttpClient Http { get; private set; } = new HttpClient();

        public void SetCache(Cache cache)
        {
        }

        /// <summary>
        /// The unit is ignored and the number is taken as seconds, and it becomes the whole
        /// request's timeout, whereas OkHttp's connect timeout covers only opening the connection.
        /// </summary>
        public void SetConnectTimeout(long timeout, Java.Util.Concurrent.TimeUnit unit) => Http = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout) };
    }
}

namespace Square.Picasso
{
    public class OkHttpDownloader : Java.Lang.Object
    {
        public OkHttpDownloader(Square.OkHttp.OkHttpClient client)
        {
            Client = client;
        }

        internal Square.OkHttp.OkHttpClient Client { get; }
    }

    public class Picasso : Java.Lang.Object
    {
        static readonly Dictionary<ImageView, RequestCreator> Targets = new Dictionary<ImageView, RequestCreator>();
        OkHttpDownloader _downloader;

        public RequestCreator Load(string path) => new RequestCreator(this, path, 0);

        public RequestCreator Load(int resourceId) => new RequestCreator(this, null, resourceId);

        /// <summary>Loads the image off the main thread, then sets it (or the error drawable) and calls back there.</summary>
        internal async void Load(RequestCreator request, ImageView target, Action onSuccess, Action onError)
        {
            Targets[target] = request;
            bool ok;
            try
            {
                // An http(s) image counts as loaded on any success status; the body is never read
                // or decoded, unlike Picasso, which fails on data it cannot decode.
                ok = request.Path == null ? Host.ResourceName(request.ResourceId).Kind == "Drawable"
                    : request.Path.StartsWith("file:") ? File.Exists(request.Path.Substring(5))
                    : (await (_downloader?.Client.Http ?? new HttpClient()).GetAsync(request.Path)).IsSuccessStatusCode;
            }
            catch (Exception)
            {
                ok = false;
            }
            // A later request for the same view replaces this one, as Picasso cancels it.
            if (Targets.TryGetValue(target, out var current) && current != request) return;
            Targets.Remove(target);
            if (ok)
            {
                target.Source = request.Path ?? "@drawable/" + Host.ResourceName(request.ResourceId).Name;
                onSuccess?.Invoke();
            }
            else
            {
                if (request.ErrorResourceId != 0) target.SetImageResource(request.ErrorResourceId);
                onError?.Invoke();
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Picasso _picasso = new Picasso();

            public Builder(Context context)
            {
            }

            public Builder Downloader(OkHttpDownloader downloader)
            {
                _picasso._downloader = downloader;
                return this;
            }

            public Picasso Build() => _picasso;
        }
    }

    public class RequestCreator : Java.Lang.Object
    {
        readonly Picasso _picasso;

        internal RequestCreator(Picasso picasso, string path, int resourceId)
        {
            _picasso = picasso;
            Path = path;
            ResourceId = resourceId;
        }

        internal string Path { get; }
        internal int ResourceId { get; }
        internal int ErrorResourceId { get; private set; }

        public RequestCreator Error(int resourceId) { ErrorResourceId = resourceId; return this; }

        /// <summary>
        /// Fit, CenterCrop and CenterInside change nothing here, unlike Picasso, where they resize
        /// or crop the image to the view.
        /// </summary>
        public RequestCreator Fit() => this;

        public RequestCreator CenterCrop() => this;

        public RequestCreator CenterInside() => this;

        public void Into(ImageView target) => _picasso.Load(this, target, null, null);

        public void Into(ImageView target, Action onSuccess, Action onError) => _picasso.Load(this, target, onSuccess, onError);
    }
}
