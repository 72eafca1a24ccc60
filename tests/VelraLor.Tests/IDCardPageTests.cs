using Bunit;
using VelraLor.Pages;

namespace VelraLor.Tests
{
    public class IDCardPageTests : PageTest
    {
        private readonly PhotoServiceFixture _service;

        public IDCardPageTests(PhotoServiceFixture service) : base(service)
        {
            _service = service;
        }

        /// <summary>
        /// Saves the details first because the page reads them from storage as it starts. Returns
        /// only once the front image holds a base64 PNG data URI, so callers assert on a loaded
        /// card.
        /// </summary>
        private IRenderedComponent<IDCardPage> RenderCard(string projectID, string studentID, string lastName)
        {
            SaveDetails(projectID, studentID, lastName);
            var cut = Render<IDCardPage>();
            cut.WaitForAssertion(() => Assert.StartsWith("data:image/png;base64,", cut.Find("img.front").GetAttribute("src")));
            return cut;
        }

        [Fact]
        public async Task ShowsCardAndRefreshes()
        {
            // The image is fetched straight from the service so that the page's data URI can be
            // compared with it byte for byte.
            var image = await _service.CreateAPIHelper().GetImage("101", "1001", "Smith");

            var cut = RenderCard("101", "1001", "Smith");

            Assert.Equal("data:image/png;base64," + Convert.ToBase64String(image!.ToArray()), cut.Find("img.front").GetAttribute("src"));
            Assert.StartsWith("Last Refresh: ", cut.Find("p.refresh").TextContent);

            // RefreshDate is emptied so that the wait below can pass only after the refresh click
            // has written a new value.
            await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("RefreshDate", string.Empty);
            cut.Find("button.refresh").Click();
            cut.WaitForAssertion(() => Assert.StartsWith("Last Refresh: ", Saved("RefreshDate")));
            Assert.Equal(Saved("RefreshDate"), cut.Find("p.refresh").TextContent);
        }

        [Fact]
        public void TapFlipsOnlyACardWithABack()
        {
            var cut = RenderCard("101", "1001", "Smith");
            cut.Find(".card").Click();
            cut.WaitForAssertion(() =>
            {
                Assert.Contains("rotateY(180deg); z-index: -1", cut.Find("img.front").GetAttribute("style"));
                Assert.Contains("rotateY(0deg); z-index: 1", cut.Find("img.back").GetAttribute("style"));
            }, TimeSpan.FromSeconds(5));

            // A second card, for a student expected to have no back image: the click must leave
            // the front's style unchanged, and the back has no src.
            var single = RenderCard("103", "2002", "Nguyen");
            var before = single.Find("img.front").GetAttribute("style");
            single.Find(".card").Click();
            Assert.Equal(before, single.Find("img.front").GetAttribute("style"));
            Assert.False(single.Find("img.back").HasAttribute("src"));
        }

        [Fact]
        public void SignOutEmptiesDetailsAndReturnsHome()
        {
            var cut = RenderCard("101", "1001", "Smith");

            Assert.Equal("collapse", cut.Find("nav").GetAttribute("class"));
            cut.Find("button.menu").Click();
            cut.WaitForAssertion(() => Assert.False(cut.Find("nav").HasAttribute("class")));
            cut.Find("button.menu").Click();
            cut.WaitForAssertion(() => Assert.Equal("collapse", cut.Find("nav").GetAttribute("class")));

            cut.Find("button.sign-out").Click();

            cut.WaitForAssertion(() => Assert.Equal("/", Nav.History.First().Uri));
            Assert.All(new[] { "ProjectID", "StudentID", "LastName", "RefreshDate" }, key => Assert.Equal(string.Empty, Saved(key)));
            var home = Render<VelraLor.Pages.Index>();
            Assert.NotNull(home.Find("button.find"));
            Assert.Single(Nav.History);
        }

        [Fact]
        public void StaleDetailsAreEmptiedAndReturnHome()
        {
            SaveDetails("101", "1001", "Jones");

            var cut = Render<IDCardPage>();

            // Details that name no student send the page home, with that navigation as the only
            // history entry.
            cut.WaitForAssertion(() => Assert.Equal("/", Nav.History.Single().Uri));
            Assert.Equal(string.Empty, Saved("ProjectID"));
        }
    }
}
