/*
 * End-to-end tests start the app as a separate Device process, feed it a script of commands, and
 * check the text it prints: screen dumps, intents, toasts and dialogs. Each instance of the class
 * starts its own RimStoreServer, and Dispose stops it after the test. The constants build
 * navigation prefixes that the tests reuse: waiting out the splash, opening the car selector, and
 * searching for a car to reach the configurator. Most assertions use regular expressions with
 * (?s), so a dot also matches newlines and one pattern can check the order of screens across the
 * whole output.
 */
using System;
using System.IO;
using System.Linq;
using RimStoreService;
using Xunit;

namespace ZalvoTo.Tests
{
    /// <summary>Each job run in the device stand-in by typed commands, against the web-service stand-in.</summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own server.
        /// </summary>
        readonly RimStoreServer _service = new RimStoreServer();
        /// <summary>
        /// Waiting 1200 lets the splash screen hand over to the main menu, as the first test's
        /// output order shows.
        /// </summary>
        const string ToMenu = "wait 1200; ";
        const string ToCarSelector = ToMenu + "click btn_car_selector; wait 400; ";
        /// <summary>
        /// Picks result 1 of the volk search and moves on to the configurator. The waits give the
        /// search and the screen change time to finish before the next command.
        /// </summary>
        const string ToConfigurator = ToCarSelector + "click btnSearch; type txtSearch volk; wait 800; click lvResults 1; click btnGoToCarConfigurator; wait 300; ";

        /// <summary>
        /// When data is given, it becomes the app's data folder, so two runs can share cached
        /// files; otherwise Device makes a new temporary folder.
        /// </summary>
        string Run(string commands, string data = null, string options = "") => Device.Run(commands, _service.BaseAddress, data, options);

        public void Dispose() => _service.Dispose();

        [Fact]
        public void Start_shows_the_splash_then_the_main_menu_and_back_ends_the_app()
        {
            var output = Run("screen; " + ToMenu + "screen; back");
            // app ended after back shows that pressing back on the main menu closes the app.
            Assert.Matches("(?s)SplashScreenActivity.*MainMenuActivity.*btn_catalog.*btn_car_selector.*app ended", output);
        }

        [Fact]
        public void Slideshow_is_cached_for_the_device_kind_and_not_downloaded_again_on_a_restart()
        {
            // The same data folder is used for both runs, so the second start sees the first one's
            // cache.
            var data = Directory.CreateTempSubdirectory("device").FullName;
            // The extra 3500 wait gives the slideshow download time to finish; --tablet makes the
            // cached file names start with t.
            var output = Run(ToMenu + "wait 3500; screen", data, "--tablet");
            var cache = Path.Combine(data, "files", "slideshow");
            Assert.Contains("slideShowImgBelow src=file:" + cache + "/t", output);
            // The write times of the six cached files are taken before a second start and must be
            // unchanged afterwards, which shows that nothing was downloaded again.
            var stored = Directory.GetFiles(cache).ToDictionary(f => f, File.GetLastWriteTimeUtc);
            Assert.Equal(6, stored.Count);
            Run(ToMenu, data, "--tablet");
            Assert.All(stored, f => Assert.Equal(f.Value, File.GetLastWriteTimeUtc(f.Key)));
        }

        [Fact]
        public void Links_open_the_browser_on_the_pages_of_the_locale()
        {
            // After each link, back returns to the menu so the next button can be clicked. With
            // the it locale the three content links point at Italian pages, while the site
            // button's link has no locale path and ends the line.
            var it = Run(ToMenu + "click btn_web_configurator; back; click btn_go_to_shop; back; click btn_get_photo; back; click btn_go_to_site", options: "--locale it");
            Assert.Contains("data=https://www.rimstore.example/it-it/configura-la-tua-auto.aspx", it);
            Assert.Contains("data=https://www.rimstore.example/it-it/rimstore-shop.aspx", it);
            Assert.Contains("data=https://www.rimstore.example/it-it/invia-la-tua-foto.aspx", it);
            Assert.Contains("data=http://www.rimstore.example\n", it);
            // With the en locale, the photo link goes to the en-ww page instead.
            Assert.Contains("data=https://www.rimstore.example/en-ww/send-your-photo.aspx", Run(ToMenu + "click btn_get_photo", options: "--locale en"));
        }

        [Fact]
        public void Catalogue_pages_on_scrolling_and_a_service_error_shows_the_dialog_that_closes_it()
        {
            // The first screen shows rows 0 to 11 of the 20 loaded items. Scrolling loads the next
            // page, so the list grows to 25 and shows rows 8 to 19.
            var output = Run(ToMenu + "click btn_catalog; screen; scroll rvList; screen");
            Assert.Contains("rvList rows 0-11 of 20", output);
            Assert.Contains("row 0: ImageView imgImage src=" + _service.BaseAddress + "images/product.png | TextView lblName text=\"Rim R01\"", output);
            Assert.Contains("rvList rows 8-19 of 25", output);
            // This run points at the missing/ path, so every request fails. button1 is the
            // dialog's button, and clicking it is expected to leave the catalogue for the main
            // menu.
            var failing = Device.Run(ToMenu + "click btn_catalog; click button1; screen", _service.BaseAddress + "missing/");
            Assert.Matches("(?s)dialog: .*Connection error.*MainMenuActivity", failing);
        }

        [Fact]
        public void Rim_details_draw_the_first_paint_and_the_no_info_panel_and_open_the_contacts_page()
        {
            // Opens the fifth catalogue item, then picks the second paint in recycler_view;
            // btn_transport finally opens the customer-service page.
            var output = Run(ToMenu + "click btn_catalog; click rvList 4; screen; click recycler_view 1; screen; click btn_transport");
            Assert.Matches("(?s)RimDetailsActivity.*title=\"Silver\".*Bolt pattern.*4x120.*lbl_no_info \\[invisible\\]", output);
            // Only the output after the last RimDetailsActivity dump is searched, so the hidden
            // details container and the shown no-info text belong to the screen after the paint
            // click.
            Assert.Matches("(?s)layout_wheels_details_container \\[invisible\\].*TextView lbl_no_info text", output.Substring(output.LastIndexOf("RimDetailsActivity")));
            Assert.Contains("intent: action=android.intent.action.VIEW data=https://www.rimstore.example/it-it/servizio-clienti.aspx", output);
        }

        [Fact]
        public void Image_explorer_shows_the_paint_full_screen_and_back_returns_to_the_details()
        {
            // img_rim opens the selected paint full screen, and back must return to the details.
            var output = Run(ToMenu + "click btn_catalog; click rvList 0; click recycler_view 1; click img_rim; screen; back; screen");
            Assert.Matches("(?s)RimImageExplorerActivity.*title=\"Black\".*<img src='" + _service.BaseAddress + "images/paint.png'.*RimDetailsActivity", output);
        }

        [Fact]
        public void Contacts_list_each_contact_open_its_app_and_show_the_shop_on_the_map()
        {
            // The 3200 wait lets the contacts screen finish loading. Each contact row opens its
            // app and back returns. The final nav is expected to lead to the main menu.
            var output = Run(ToMenu + "click btn_contacts; wait 3200; screen; click vg_contacts 0; back; click vg_contacts 1; back; click vg_contacts 2; back; click btn_goToWeb; back; nav; screen");
            Assert.Contains("map markers=[(45.3497032,10.4329609)] camera=(45.3497137,10.4328313) zoom=17", output);
            Assert.Matches("(?s)text=\"Fax\".*text=\"\\(\\+39\\) 000 0000002\".*text=\"Website\".*text=\"www.rimstore.example\"", output);
            // The address is URL-encoded in the geo query: spaces become %20 and the comma becomes
            // %2C.
            Assert.Contains("data=geo:0,0?q=Via%20Esempio%2C%201%20-%2000000%20Sample%20Town%20-%20Italy", output);
            Assert.Contains("data=mailto:info@rimstore.example android.intent.extra.SUBJECT=Information request", output);
            Assert.Contains("data=tel:(+39) 000 0000001", output);
            Assert.Contains("data=https://www.rimstore.example/it-it/servizio-clienti.aspx", output);
            Assert.Matches("(?s)ContactsActivity.*MainMenuActivity", output);
        }

        [Fact]
        public void Car_selector_takes_a_picture_from_the_gallery_and_refuses_other_formats()
        {
            // Both files hold the same single byte, so only the extension differs; the .bmp is
            // expected to be refused with a toast and the .jpg to be shown.
            var folder = Directory.CreateTempSubdirectory("pictures").FullName;
            File.WriteAllBytes(Path.Combine(folder, "mycar.jpg"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(folder, "mycar.bmp"), new byte[] { 1 });
            // btnGoToCarConfigurator is clicked before any picture exists, to get the Load a car
            // first toast. Each result ok line answers the pending gallery request with a file.
            var output = Run(ToCarSelector + "screen; click btnGoToCarConfigurator; click btnGallery; result ok " + folder + "/mycar.bmp; click btnGallery; result ok " + folder + "/mycar.jpg; screen");
            Assert.Matches("(?s)img_image src=@drawable/tutorial.*Take or pick a side photo.*toast: Load a car first", output);
            Assert.Contains("GET_CONTENT type=image/* android.intent.extra.TITLE=Select Picture (for result 1234)", output);
            Assert.Contains("toast: Unsupported image format", output);
            Assert.Matches("(?s)img_image src=file:" + folder + "/mycar.jpg.*lbl_text text=\"mycar.jpg\"", output);
        }

        [Fact]
        public void Car_selector_asks_for_the_camera_and_shows_the_photo_taken()
        {
            var photo = Path.Combine(Directory.CreateTempSubdirectory("pictures").FullName, "photo.jpg");
            File.WriteAllBytes(photo, new byte[] { 1 });
            // result ok answers the camera request; the output asserts the camera permission
            // request and the picture request with code 3234.
            var output = Run(ToCarSelector + "click btnTakePicture; result ok " + photo + "; screen");
            Assert.Contains("permission asked: android.permission.CAMERA", output);
            Assert.Matches("IMAGE_CAPTURE output=content://aa/sdcard/Pictures/picFolder/.*\\.jpg \\(for result 3234\\)", output);
            Assert.Matches("img_image src=file:.*/sdcard/Pictures/picFolder/.*\\.jpg", output);
        }

        [Fact]
        public void Car_search_pages_the_results_and_the_picked_car_goes_on_to_the_configurator()
        {
            // Typing txtSearch with no text empties the query, so after the wait the list shows
            // all cars, first 40 of them. The scrolls load more, up to 45 in all, and row 38 is
            // picked from that longer list.
            var output = Run(ToCarSelector + "click btnSearch; type txtSearch volk; type txtSearch; wait 800; screen; scroll lvResults; scroll lvResults; scroll lvResults; scroll lvResults; screen; click lvResults 38; screen; click btnGoToCarConfigurator; wait 300; screen");
            Assert.Contains("lvResults rows 0-7 of 40", output);
            Assert.Contains("lvResults rows 32-39 of 45", output);
            Assert.Matches("(?s)CarSelectorActivity\n.*lbl_text text=\"Toyota Coupe\".*brBottomDrawer \\[closed\\]", output);
            Assert.Matches("(?s)ConfiguratorActivity.*lblText text=\"Toyota Coupe\".*rvRims rows 0-3 of 60", output);
        }

        [Fact]
        public void Configurator_places_a_chosen_rim_twice_on_the_car()
        {
            var output = Run(ToConfigurator + "click rvRims 2; screen");
            // Both rims are expected with the same image and size, 160x160, at two different
            // positions on the car.
            Assert.Contains("imgLeftRim at=(140,320) size=160x160 src=" + _service.BaseAddress + "images/rim.png", output);
            Assert.Contains("imgRightRim at=(420,320) size=160x160 src=" + _service.BaseAddress + "images/rim.png", output);
        }

        [Fact]
        public void Configurator_controls_move_size_and_turn_the_selected_or_both_rims_and_reset_them()
        {
            // The right rim is dragged by 50,-20 and enlarged by the size slider at 70. With
            // rbBoth checked, the angle slider at 25 narrows both rims. lblReset then brings them
            // back near their starting places and sets the size slider back to 50 of 100.
            var output = Run(ToConfigurator + "click rvRims 0; click lblShowSettingPanel; drag imgRightRim 50 -20; seek sbSize 70; screen; click rbBoth; seek sbAngle 25; screen; click lblReset; screen");
            Assert.Matches("(?s)imgLeftRim at=\\(140,320\\) size=160x160.*imgRightRim at=\\(414,243\\) size=273x274.*rbRight text=\"Right\" \\[checked\\]", output);
            Assert.Matches("(?s)imgLeftRim at=\\(140,320\\) size=113x160.*imgRightRim at=\\(414,243\\) size=193x274", output);
            Assert.Matches("(?s)imgLeftRim at=\\(141,320\\) size=159x160.*imgRightRim at=\\(421,320\\) size=159x160.*sbSize progress=50/100", output);
        }
    }
}
