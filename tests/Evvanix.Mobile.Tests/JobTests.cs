/*
 * Tests that drive the app through the Phone helpers: each starts the app, taps labels, list items
 * and icons on the page shown, waits for service data, then checks the page's lines from
 * Launcher.Describe, view model state and what Preferences holds. The helpers chain:
 * PlayFromMainScreen taps a top video and passes the play page to ShowsDetails, Icon finds images
 * by file, and Saved reads a saved list back as Ids. Most steps need the page the step before left
 * shown, so taps keep their order.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Evvanix.Mobile.FormsVideoLibrary;
using Evvanix.Mobile.Helpers;
using Evvanix.Mobile.Model;
using Evvanix.Mobile.Pages;
using Evvanix.Mobile.Resx;
using Evvanix.Mobile.Services;
using Evvanix.Mobile.ViewModel;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Evvanix.Mobile.Enums.Enums;

namespace Evvanix.Mobile.Tests
{
    /// <summary>
    /// Each job of the app, from its start, as a user taps.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Reads the JSON list saved under the key back as video Ids in saved order; a key never
        /// set gives the default "[]" and so an empty list, not an error.
        /// </summary>
        internal static List<long> Saved(string key) =>
            JsonConvert.DeserializeObject<List<VideoModel>>(Preferences.Get(key, "[]")).Select(v => v.Id).ToList();

        /// <summary>
        /// Taps a video of the main screen's top videos and waits for its details.
        /// </summary>
        internal static PlaySourahPage PlayFromMainScreen(long videoId)
        {
            var main = Phone.Shows<MainScreenPage>();
            var topVideos = ((MainScreenViewModel)main.BindingContext).TopVideos;
            // Picks the TopVideos item whose model Id matches; the main screen must be the page
            // shown, which is why tests tap Home before playing another video.
            Phone.Tap(Phone.Item<VideoViewModel>(Phone.List(main, topVideos), v => v.model.Id == videoId));
            return ShowsDetails(Phone.Shows<PlaySourahPage>());
        }

        /// <summary>
        /// Waits until the play page shows the details that arrive from the service: the server
        /// panel, bound last, has them.
        /// </summary>
        internal static PlaySourahPage ShowsDetails(PlaySourahPage play)
        {
            Phone.WaitUntil(() => play.FindByName<Frame>("frmServers").BindingContext != null);
            return play;
        }

        internal static Image Icon(Page page, string file) =>
            Phone.Elements(page).OfType<Image>().First(i => (i.Source as FileImageSource)?.File == file);

        [Fact]
        public void StartShowsLiveRecentTopVideosAndReadersFromTheService()
        {
            Phone.Start();
            // Playing video 102 first puts exactly one item, its 00:21:00 line, into the recently
            // viewed section read below.
            PlayFromMainScreen(102);
            Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblHome));

            var main = Phone.Shows<MainScreenPage>();
            var viewModel = (MainScreenViewModel)main.BindingContext;
            Phone.WaitUntil(() => viewModel.TopVideos.Count == 5 && viewModel.TopReaders.Count == 3);
            var lines = Launcher.Launcher.Describe(main).ToList();

            // Take(5) fixes the order of the page's top lines, with that single recently viewed
            // item fourth; the other lists' items are only checked for presence.
            Assert.Equal(new[] { "العربية", "مباشر", "أكمل المشاهدة", "  - 00:21:00 | سورة يس | مشاري راشد العفاسي", "الأكثر مشاهدة" }, lines.Take(5));
            Assert.Contains("  - 02:03:00 | سورة البقرة | سعد الغامدي", lines);
            Assert.Contains("  - عبد الباسط عبد الصمد", lines);
        }

        [Fact]
        public void PickingALanguageSwitchesTextsDirectionServiceLanguageAndSavesIt()
        {
            var main = Phone.Start();
            Phone.Tap(Phone.Label(main, "العربية"));
            Assert.True(Constants.LangsViewModel.IsLanguagesVisable);

            Phone.Tap(Phone.Item<LanguageViewModel>(Phone.List(main, Constants.LangsViewModel.Languages), l => l.Model.LangEnum == Language.English));

            var rebuilt = Phone.Shows<MainScreenPage>();
            Assert.NotSame(main, rebuilt);
            Assert.Equal("en", LocalizationService.Current.CultureInfo.Name);
            Assert.Equal(FlowDirection.LeftToRight, rebuilt.FlowDirection);
            var topVideos = ((MainScreenViewModel)rebuilt.BindingContext).TopVideos;
            // The rebuilt page's top videos arrive after it is shown, so the test waits for all
            // five before reading its lines.
            Phone.WaitUntil(() => topVideos.Count == 5);
            var lines = Launcher.Launcher.Describe(rebuilt).ToList();
            Assert.Contains("Top Viewed", lines);
            Assert.Contains("  - 00:01:35 | Surah Al-Fatiha | Mishary Rashid Alafasy", lines);
            // The choice is saved as an int under CurrentLanguageKey; the default 0 would fail
            // this check if nothing were saved.
            Assert.Equal(2, Preferences.Get(Constants.CurrentLanguageKey, 0));
            Assert.False(Constants.LangsViewModel.IsLanguagesVisable);
        }

        [Fact]
        public void PlayingAVideoShowsItsDetailsAndServersAndPutsItFirstInRecentlyViewed()
        {
            Phone.Start();
            // Video 101 is played and left first, so that after 103 the recently viewed order can
            // be checked as newest first.
            PlayFromMainScreen(101);
            Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblHome));

            var play = PlayFromMainScreen(103);
            Phone.Tap(Phone.Label(play, MainResource.lblSelectServerURL));

            var lines = Launcher.Launcher.Describe(play).ToList();
            Assert.Equal(new[] { "سورة الفاتحة", "عبد الباسط عبد الصمد", "12400", "تلاوة سورة الفاتحة بصوت القارئ عبد الباسط عبد الصمد" }, lines.Take(4));
            // Video 103 has no second server; the others keep their numbers.
            Assert.Equal(new[] { "الخادم", "X", "  - الخادم 1", "  - الخادم 3" }, lines.SkipWhile(l => l != "الخادم").Take(4));
            Assert.Equal(new long[] { 103, 101 }, Constants.RecentViewed.Select(v => v.model.Id));
            Assert.Equal(new long[] { 103, 101 }, Saved(Constants.RecentViewedPrefKey));
        }

        [Fact]
        public void RecentlyViewedKeepsTheTenLatestWithoutRepeats()
        {
            Phone.Start();
            foreach (var id in Enumerable.Range(1, 12).Append(5))
                new PlaySourahViewModel(new VideoModel { Id = id });

            // After ids 1 to 12 the newest-first list, capped at ten, is 12 down to 3; viewing 5
            // again moves it to the front instead of adding a copy, so 3 is still kept as tenth.
            var expected = new long[] { 5, 12, 11, 10, 9, 8, 7, 6, 4, 3 };
            Assert.Equal(expected, Constants.RecentViewed.Select(v => v.model.Id));
            Assert.Equal(expected, Saved(Constants.RecentViewedPrefKey));
        }

        [Fact]
        public void PlayPageSwitchesServerFavouriteRepeatAndPlayPause()
        {
            Phone.Start();
            var play = PlayFromMainScreen(103);
            var player = Phone.Elements(play).OfType<VideoPlayer>().Single();
            Assert.Equal("https://media.example.org/videos/103/server1.mp4", ((UriVideoSource)player.Source).Uri);

            Phone.Tap(Phone.Label(play, MainResource.lblSelectServerURL));
            var servers = Phone.List(play, play.ViewModel.VideoDetailVM.LiveStreamUrls);
            Phone.Tap(Phone.Item<VideoServerUrlViewModel>(servers, s => s.Name == "الخادم 3"));
            Assert.Equal("https://media.example.org/videos/103/server3.mp4", ((UriVideoSource)player.Source).Uri);
            Assert.False(play.ViewModel.VideoDetailVM.IsServerPannelVisible);

            // Tapping PlayerfavoriteActive saves the video, after which the page has a
            // PlayerfavoriteInactive icon whose tap removes it again; the forward icons below
            // toggle IsRepeate the same way.
            Phone.Tap(Icon(play, "PlayerfavoriteActive"));
            Assert.Equal(new long[] { 103 }, Saved(Constants.FavoritesPrefKey));
            Phone.Tap(Icon(play, "PlayerfavoriteInactive"));
            Assert.Empty(Saved(Constants.FavoritesPrefKey));

            var playPause = Phone.Elements(play).OfType<ImageButton>().Single();
            // Play and pause are checked by waiting on the player's Status, which changes after
            // the click rather than at once.
            Phone.WaitUntil(() => player.Status == VideoStatus.Playing);
            Looper.MainLooper.Run(playPause.SendClicked);
            Phone.WaitUntil(() => player.Status == VideoStatus.Paused);
            Looper.MainLooper.Run(playPause.SendClicked);
            Phone.WaitUntil(() => player.Status == VideoStatus.Playing);

            Phone.Tap(Icon(play, "PlayerforwardActive"));
            Assert.True(play.ViewModel.VideoDetailVM.videoVM.IsRepeate);
            Phone.Tap(Icon(play, "PlayerforwardInactive"));
            Assert.False(play.ViewModel.VideoDetailVM.videoVM.IsRepeate);
        }

        [Fact]
        public void LiveStreamShowsItsServersAndBackClosesThemBeforeLeaving()
        {
            var main = Phone.Start();
            Phone.Tap(Phone.Label(main, MainResource.lblLiveMainPage));
            var live = Phone.Shows<LiveStreamPage>();
            var viewModel = (LiveStreamViewModel)live.BindingContext;
            var player = Phone.Elements(live).OfType<VideoPlayer>().Single();

            Phone.Tap(Phone.Label(live, MainResource.lblSelectServerURL));
            // Only list item lines start with two spaces and a dash, so this picks the server
            // list's items out of the page.
            Assert.Equal(new[] { "  - الخادم 1", "  - الخادم 2", "  - الخادم 3" }, Launcher.Launcher.Describe(live).Where(l => l.StartsWith("  - ")));
            Phone.Tap(Phone.Item<VideoServerUrlViewModel>(Phone.List(live, viewModel.LiveStreamUrls), s => s.Name == "الخادم 2"));
            Assert.Equal("https://media.example.org/live/server2.m3u8", ((UriVideoSource)player.Source).Uri);

            Phone.Tap(Phone.Label(live, MainResource.lblSelectServerURL));
            // With the server panel open, the first back press returns true and only closes the
            // panel; the page stays, and the second press goes back to the main screen.
            Assert.True(Looper.MainLooper.Run(live.SendBackButtonPressed));
            Assert.False(viewModel.IsServerPannelVisible);
            Assert.Same(live, Phone.Shown);
            Looper.MainLooper.Run(live.SendBackButtonPressed);
            Phone.Shows<MainScreenPage>();
        }

        [Fact]
        public void QuranPageFiltersVideosByReaderAndSuraAndPlaysOne()
        {
            Phone.Tap(Phone.Label(Phone.Start(), MainResource.lblQuraan));
            var quran = Phone.Shows<QuranPage>();
            var viewModel = (QuranPageViewModel)quran.BindingContext;
            Phone.WaitUntil(() => viewModel.Readers.Count == 3 && viewModel.SourahList.Count == 4);

            Phone.Tap(Phone.Label(quran, MainResource.lblSelectReader));
            Phone.Tap(Phone.Item<ReaderViewModel>(Phone.List(quran, viewModel.Readers), r => r.model.Id == 2));
            // Describe prefixes the items of every visible list on the page, so this count covers
            // all of them, not only the videos filtered for reader 2.
            Phone.WaitUntil(() => Launcher.Launcher.Describe(quran).Count(l => l.StartsWith("  - ")) == 2);
            Assert.Contains("عبد الباسط عبد الصمد", Launcher.Launcher.Describe(quran));

            Phone.Tap(Phone.Label(quran, MainResource.lblSelectSoura));
            Phone.Tap(Phone.Item<SourahViewModel>(Phone.List(quran, viewModel.SourahList), s => s.Model.Id == 18));
            // Items of this list read name, reader, views and duration, following its own item
            // template, unlike the main screen's top videos.
            Phone.WaitUntil(() => Launcher.Launcher.Describe(quran).Contains("  - سورة الكهف | عبد الباسط عبد الصمد | 7300 | 00:47:30"));

            Phone.Tap(Phone.Item<VideoViewModel>(Phone.List(quran, viewModel.videos), v => v.model.Id == 104));
            Phone.Shows<PlaySourahPage>();
            Assert.Equal(104, Constants.RecentViewed[0].model.Id);
        }

        [Fact]
        public void FavouritesPageListsRemovesAndPlaysFavourites()
        {
            Phone.Start();
            foreach (var id in new long[] { 101, 102 })
            {
                // Each video is made a favourite from its play page, then Home is tapped so the
                // next PlayFromMainScreen starts from the main screen.
                Phone.Tap(Icon(PlayFromMainScreen(id), "PlayerfavoriteActive"));
                Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblHome));
            }
            Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblFavorite));
            var favourites = Phone.Shows<FavoritePage>();
            var list = Phone.List(favourites, Constants.Favorites);
            Assert.Equal(new[] { "  - سورة الفاتحة | مشاري راشد العفاسي | 15200 | 00:01:35", "  - سورة يس | مشاري راشد العفاسي | 9800 | 00:21:00" },
                Launcher.Launcher.Describe(list));

            // The remove icon is searched only inside the view made for item 101, so the tap
            // cannot hit another item's icon.
            Phone.Tap(Phone.Elements(Phone.Item<VideoViewModel>(list, v => v.model.Id == 101)).OfType<Image>()
                .First(i => (i.Source as FileImageSource)?.File == "RemoveIcon.png"));

            // Describe makes fresh item views from the list's current ItemsSource on each call, so
            // the same list element shows the removal.
            Assert.Equal(new[] { "  - سورة يس | مشاري راشد العفاسي | 9800 | 00:21:00" }, Launcher.Launcher.Describe(list));
            Assert.Equal(new long[] { 102 }, Saved(Constants.FavoritesPrefKey));
            Phone.Tap(Phone.Item<VideoViewModel>(list, v => v.model.Id == 102));
            Assert.Equal(102, ShowsDetails(Phone.Shows<PlaySourahPage>()).ViewModel.VideoDetailVM.videoVM.model.Id);
        }

        [Fact]
        public void TabsOpenTheirPagesFromEveryPageThatShowsThem()
        {
            string home = MainResource.lblHome, quran = MainResource.lblQuraan, favourite = MainResource.lblFavorite;
            var pages = new Dictionary<string, System.Type>
            {
                [home] = typeof(MainScreenPage), [quran] = typeof(QuranPage), [favourite] = typeof(FavoritePage)
            };
            void TabTo(string tab)
            {
                Phone.Tap(Phone.Label(Phone.Shown, tab));
                Assert.IsType(pages[tab], Phone.Shown);
            }
            Phone.Start();

            // These six taps make every move between two different pages once, main to Quran to
            // favourites to main and back the other way, ending on the main screen.
            foreach (var tab in new[] { quran, favourite, home, favourite, quran, home })
                TabTo(tab);
            foreach (var tab in new[] { home, quran, favourite })
            {
                // Each tab is then tried from the play page and from the live page; after a tab
                // other than Home the test returns Home, since PlayFromMainScreen and the live
                // label are used from the main screen.
                PlayFromMainScreen(101);
                TabTo(tab);
                if (tab != home)
                    TabTo(home);
                Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblLiveMainPage));
                TabTo(tab);
                if (tab != home)
                    TabTo(home);
            }
        }

        [Fact]
        public void RestartLoadsTheSavedFavouritesAndRecentlyViewed()
        {
            Phone.Start();
            Phone.Tap(Icon(PlayFromMainScreen(104), "PlayerfavoriteActive"));
            Phone.Tap(Phone.Label(Phone.Shown, MainResource.lblHome));
            PlayFromMainScreen(105);

            // The waits below check that favourites and recently viewed come back after the
            // restart, in the order they were saved.
            var first = Phone.Restart();

            Phone.WaitUntil(() => Constants.Favorites.Count == 1 && Constants.RecentViewed.Count == 2);
            Assert.Equal(104, Constants.Favorites[0].model.Id);
            Assert.Equal(new long[] { 105, 104 }, Constants.RecentViewed.Select(v => v.model.Id));
            // The first page shows the recently viewed section once the saved videos are in.
            Phone.WaitUntil(() => Phone.Elements(first).OfType<Label>().Any(l => l.Text == MainResource.lblCompleteWatching));
        }

        [Fact]
        public void AServiceThatDoesNotAnswerLeavesTheListsEmptyAndIsReported()
        {
            var output = ConsoleOutput.Of(() =>
            {
                Phone.Start();
                // APIURL is pointed at a port from Phone.FreePort where no service of this test
                // listens, and the app is launched again so its requests go there.
                Constants.APIURL = "http://127.0.0.1:" + Phone.FreePort() + "/";
                Launcher.Launcher.Start();
            });

            // The failed requests leave both lists empty and no live stream view model, and the
            // exception type reaches Crashes.TrackError, whose line the capture above holds.
            var viewModel = (MainScreenViewModel)Phone.Shows<MainScreenPage>().BindingContext;
            Assert.Empty(viewModel.TopVideos);
            Assert.Empty(viewModel.TopReaders);
            Assert.Null(viewModel.LiveStreamVM);
            Assert.Contains("Crashes.TrackError: HttpRequestException", output);
        }
    }
}
