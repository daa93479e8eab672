/*
 * Unit tests drive the core in process: each test opens a CoreApp, which serializes the tests and
 * points the core at a freshly started RimStoreServer, then calls clients, modules and view models
 * directly. The nested Client subclass exposes BaseClient's protected URL building and response
 * handling. The nested Configurator class records the name of each view callback it receives in
 * Calls, so tests can assert which view updates happened and in what order. Disposing the CoreApp
 * at the end of each using block stops the server and lets the next test start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Milerel.ZalvoTo.Mobile.Core;
using Xunit;

namespace ZalvoTo.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Makes BaseClient's protected BuildUrl and HandleResponse callable from tests. The second
        /// type argument of HandleResponse is fixed to string, which matches the
        /// NetworkException&lt;string&gt; that the 400 case expects.
        /// </summary>
        class Client : BaseClient
        {
            public string Url(string url, Dictionary<string, string> query, Dictionary<string, string> path) => BuildUrl(url, query, path);
            public Task<T> Handle<T>(HttpResponseMessage response) => HandleResponse<T, string>(response);
        }

        [Fact]
        public void Urls_fill_path_placeholders_before_the_encoded_query()
        {
            // The test doesn't otherwise use the CoreApp; holding one keeps this test from running
            // alongside the others that touch the process-wide core state.
            using var app = new CoreApp();
            // In the expected string, the path value 7 replaces {id} in the template only. The
            // same text inside the query value q stays literal and is form-encoded: braces become
            // %7B and %7D, the space becomes + and the ampersand becomes %26. The pairs follow the
            // insertion order, q then n.
            var url = new Client().Url("a/{id}", new Dictionary<string, string> { { "q", "{id} x&y" }, { "n", "1" } }, new Dictionary<string, string> { { "id", "7" } });
            Assert.Equal("a/7?q=%7Bid%7D+x%26y&n=1", url);
        }

        [Fact]
        public async Task Replies_other_than_200_throw_and_400_carries_its_body()
        {
            using var app = new CoreApp();
            var client = new Client();
            // The 400 body is a JSON string, so the expected AdditionalData is the unquoted text
            // no.
            var bad = await Assert.ThrowsAsync<NetworkException<string>>(() => client.Handle<object>(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("\"no\"") }));
            Assert.Equal("no", bad.AdditionalData);
            // 201 still counts as a failure. With no body, the non-generic NetworkException
            // carries only the status code.
            var created = await Assert.ThrowsAsync<NetworkException>(() => client.Handle<object>(new HttpResponseMessage(HttpStatusCode.Created)));
            Assert.Equal(HttpStatusCode.Created, created.Code);
        }

        [Fact]
        public async Task Each_client_gets_the_service_data_page_by_page_and_filtered()
        {
            // tablet: true is passed to the bootstrapper, and the slideshow assertion below
            // expects the t1_l.png name, where the non-tablet slideshow test expects p1_l.png.
            using var app = new CoreApp(tablet: true);
            // The arguments are filter, 1-based page and page size. The uppercase filter still
            // matches the three Audi cars.
            Assert.Equal(new[] { "Audi Sedan", "Audi Wagon", "Audi Coupe" }, (await Clients.Cars.Search("AUDI", 1, 40)).Select(c => c.Name));
            // Page 2 of size 60 holds only 10 rims, so the rims end after 70.
            Assert.Equal(10, (await Clients.Rims.Search("", 2, 60)).Count());
            // A null filter lists everything; page 2 of size 20 starts at the 21st product, Rim
            // R21.
            Assert.Equal("Rim R21", (await Clients.Product.Search(null, 2, 20)).First().Name);
            var details = await Clients.Product.GetDetails(5);
            Assert.Empty(details.Brands);
            // Product 5 has no brands and its second paint has no sizes, which the rim details
            // test relies on.
            Assert.Empty(details.Paint.ElementAt(1).Size);
            var missing = await Assert.ThrowsAsync<NetworkException>(() => Clients.Product.GetDetails(999));
            Assert.Equal(HttpStatusCode.NotFound, missing.Code);
            var images = await Clients.SlideShow.GetImagesPaths();
            // Image URLs come back absolute, built on the server's base address.
            Assert.Equal(app.Service.BaseAddress + "images/t1_l.png", images[0].Landscape.Url);
        }

        [Fact]
        public async Task Pagers_count_from_the_first_page_and_stop_after_a_short_one()
        {
            using var app = new CoreApp();
            var pager = Modules.Rims.PagedEnumerable;
            // Not awaited yet: the next call is made while this request is in flight and is
            // expected to return an empty page.
            var first = pager.GetNextPageAsync();
            Assert.Empty(await pager.GetNextPageAsync());
            Assert.Equal("Wheel 01", (await first).First().Name);
            // Page size is 60, so the second page starts at Wheel 61 and holds only 10 rims, which
            // makes it a short page.
            Assert.Equal("Wheel 61", (await pager.GetNextPageAsync()).First().Name);
            // The server is stopped before the next call to show that after a short page the pager
            // returns empty without making a request.
            app.Service.Dispose();
            Assert.Empty(await pager.GetNextPageAsync());
            // Reset goes back to page 1, which now needs the stopped server, so the failure
            // surfaces as a web-level NetworkException.
            pager.Reset();
            Assert.True((await Assert.ThrowsAsync<NetworkException>(() => pager.GetNextPageAsync())).IsWebException);
        }

        /// <summary>
        /// One recorder for all four view interfaces. Callbacks that tests assert on add a name to
        /// Calls, while show/hide pairs that only toggle visibility do nothing.
        /// </summary>
        class Configurator : ConfiguratorViewModel.IViewModelConfig, RimDetailsViewModel.IRimDetailsViewModelConfig, SearchCarViewModel.IViewModelConfig, MainMenuViewModel.IViewModelConfig
        {
            public List<string> Calls = new List<string>();
            public string Language = "en";
            void Call(string name) => Calls.Add(name);
            public void OnConnectionError() => Call("error");
            public void ShowFullLoadingRims() => Call("loading");
            public void HideFullLoadingRims() { }
            public void ShowErrorLoadingRims() => Call("error state");
            public void HideErrorLoadingRims() { }
            public void ShowRims(bool switchOnlyVisibility) => Call("rims");
            public void HideRims() { }
            public void DrawCar(Car car) => Call("car " + car.Name);
            public void SelectRim(Rim rim) => Call("rim " + rim.Name);
            public void DrawPaint(Paint paint) => Call("paint " + paint.Name);
            public void RefreshPaints() { }
            public void ShowInfoPanel() => Call("info");
            public void HideInfoPanel() { }
            public void ShowNoInfoAvailablePanel() => Call("no info");
            public void HideNoInfoAvailablePanel() { }
            public void RefreshList() => Call("list");
            public void ShowLoading() { }
            public void HideLoading() { }
            /// <summary>
            /// Language is read on every call, so changing it after Initialize changes the locale
            /// the view model sees.
            /// </summary>
            public string Locale() => Language;
        }

        [Fact]
        public async Task Configurator_shows_cached_rims_and_a_failed_forced_reload_shows_the_error_state()
        {
            using var app = new CoreApp();
            var vm = ViewModels.Configurator;
            var view = new Configurator();
            vm.Initialize(view, new Car("Fiat Sedan", "car.png"));
            await vm.GetRims();
            Assert.Equal(60, vm.Rims.Count);
            // From here the service answers 404. The unforced GetRims below still succeeds from
            // the 60 rims already loaded, and only redraws the car and shows the rims.
            app.ServiceAnswersErrors();
            view.Calls.Clear();
            await vm.GetRims();
            Assert.Equal(new[] { "car Fiat Sedan", "rims" }, view.Calls);
            // A forced reload skips the loaded rims, ends up with an empty list and shows the
            // error state.
            await vm.GetRims(forceLoad: true);
            Assert.Empty(vm.Rims);
            Assert.Contains("error state", view.Calls);
            // With the server stopped, the failure is a connection error instead of a 404, and the
            // forced reload must still reach the error state.
            app.Service.Dispose();
            view.Calls.Clear();
            await vm.GetRims(forceLoad: true);
            Assert.Contains("error state", view.Calls);
        }

        [Fact]
        public async Task Rim_details_show_the_no_info_panel_only_without_sizes_and_brands()
        {
            using var app = new CoreApp();
            var vm = ViewModels.RimDetails;
            var view = new Configurator();
            vm.Initialize(view, 5);
            await vm.LoadDetails();
            // Loading shows the info panel. Selecting the second paint then draws it, and because
            // it has no sizes and the product has no brands, the no-info panel follows.
            vm.OnPaintClick(vm.Paints[1]);
            Assert.Equal(new[] { "info", "paint Silver", "no info" }, view.Calls);
            // Product 999 gets a 404, which the view model reports through OnConnectionError as
            // its last call.
            vm.Initialize(view, 999);
            await vm.LoadDetails();
            Assert.Equal("error", view.Calls.Last());
        }

        [Fact]
        public async Task A_newer_search_supersedes_an_older_one()
        {
            using var app = new CoreApp();
            var vm = ViewModels.SearchCar;
            var view = new Configurator();
            vm.Initialize(view);
            // Neither search is awaited. The audi query replaces volk, so after the delay the view
            // got a single RefreshList and only the Audi results.
            vm.Search("volk");
            vm.Search("audi");
            await Task.Delay(1500);
            Assert.Equal(new[] { "list" }, view.Calls);
            Assert.Equal(new[] { "Audi Sedan", "Audi Wagon", "Audi Coupe" }, vm.Results.Select(c => c.Name));
        }

        [Fact]
        public void Main_menu_links_are_italian_for_italian_locales_only()
        {
            using var app = new CoreApp();
            var vm = new MainMenuViewModel();
            var view = new Configurator { Language = "it" };
            vm.Initialize(view);
            // Joining the three URLs checks all of them at once for the Italian path segment.
            Assert.Contains("/it-it/", vm.WebConfiguratorUrl + vm.MakShopsUrl + vm.SharePhotoUrl);
            // Switching Language without calling Initialize again must change every link, because
            // the locale is read on each access.
            view.Language = "en";
            Assert.DoesNotContain("/it-it/", vm.WebConfiguratorUrl + vm.MakShopsUrl + vm.SharePhotoUrl);
        }

        [Fact]
        public async Task Slideshow_images_are_cached_for_five_days()
        {
            using var app = new CoreApp();
            var module = Modules.SlideShow;
            // CoreApp cleared Settings, so there is no sync date and a download is required.
            Assert.True(module.IsDownloadRequired());
            // useLocal: true stores the images under SlideShowCachePath and returns local file
            // paths; six files are expected there.
            var images = await module.GetImagePaths(null, useLocal: true);
            Assert.Equal(Path.Combine(app.SlideShowCachePath, "p1_l.png"), images[0].Landscape.Url);
            Assert.Equal(6, Directory.GetFiles(app.SlideShowCachePath).Length);
            // A sync four days ago is inside the five-day window; six days ago is outside it.
            Settings.SlideshowImagesSyncDate = DateTime.Now.AddDays(-4);
            Assert.False(module.IsDownloadRequired());
            Settings.SlideshowImagesSyncDate = DateTime.Now.AddDays(-6);
            Assert.True(module.IsDownloadRequired());
        }
    }
}
