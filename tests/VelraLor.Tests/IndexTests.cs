using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using VelraLor.Helpers;
using IndexPage = VelraLor.Pages.Index;

namespace VelraLor.Tests
{
    public class IndexTests : PageTest
    {
        private readonly PhotoServiceFixture _service;

        public IndexTests(PhotoServiceFixture service) : base(service)
        {
            _service = service;
        }

        /// <summary>
        /// Looks only at an error paragraph without the hidden attribute, and waits for its text
        /// because the message can appear after an asynchronous lookup.
        /// </summary>
        private static void AssertError(IRenderedComponent<IndexPage> cut, string start) =>
            cut.WaitForAssertion(() => Assert.StartsWith(start, cut.Find("p.error:not([hidden])").TextContent));

        private static IElement SchoolBox(IRenderedComponent<IndexPage> cut) => cut.Find("input[placeholder='School name']");

        /// <summary>
        /// Types the search and waits for the listed entry before clicking it. The render count is
        /// taken just before the click so the wait below counts only renders that follow the pick.
        /// </summary>
        private static void PickSchool(IRenderedComponent<IndexPage> cut, string search, string listed)
        {
            SchoolBox(cut).Input(search);
            cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("li"), li => li.TextContent.Contains(listed)));
            int renders = cut.RenderCount;
            cut.FindAll("li").Single(li => li.TextContent.Contains(listed)).Click();
            // The pick searches the shown name again. That search renders on its own, or within the
            // click's render when it returns first, so a second render is waited for a short while.
            SpinWait.SpinUntil(() => cut.RenderCount >= renders + 2, TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void SearchSchools()
        {
            var cut = Render<IndexPage>();

            SchoolBox(cut).Input("Ma");
            Assert.False(cut.Find(".hint").HasAttribute("hidden"));
            Assert.Empty(cut.FindAll("li"));

            SchoolBox(cut).Input("maple");
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("li").Count));
            Assert.True(cut.Find(".not-found").HasAttribute("hidden"));

            SchoolBox(cut).Input("Nowhere");
            cut.WaitForAssertion(() => Assert.False(cut.Find(".not-found").HasAttribute("hidden")));
            Assert.Empty(cut.FindAll("li"));
        }

        [Theory]
        // The shown name of this one is also that of its Fall22-23 season.
        [InlineData("Elementary Fall23-24", "Maple Grove Elementary")]
        [InlineData("Middle", "Maple Grove Middle")]
        public void PickSchoolShowsNameWithoutSeasonAndClosesList(string listed, string shown)
        {
            var cut = Render<IndexPage>();

            PickSchool(cut, "Maple", listed);

            cut.WaitForAssertion(() =>
            {
                Assert.Equal(shown, SchoolBox(cut).GetAttribute("value"));
                Assert.Empty(cut.FindAll("li"));
            });
            // Find right after the pick must pass the school check and stop at the Student ID
            // check, which shows that the picked school counts as selected.
            cut.Find("button.find").Click();
            AssertError(cut, "Please enter a Student ID number.");
        }

        [Fact]
        public void HelpShowsAndHides()
        {
            var cut = Render<IndexPage>();

            cut.Find("button.help").Click();
            Assert.False(cut.Find(".help-text").HasAttribute("hidden"));
            cut.Find("button.help").Click();
            Assert.True(cut.Find(".help-text").HasAttribute("hidden"));
        }

        [Fact]
        public void FindMyCard()
        {
            var cut = Render<IndexPage>();
            void AssertError(string start) => IndexTests.AssertError(cut, start);

            cut.Find("button.find").Click();
            AssertError("Please select a school.");

            PickSchool(cut, "River", "Riverside High");
            cut.Find("button.find").Click();
            AssertError("Please enter a Student ID number.");

            cut.Find("input[placeholder='Student ID']").Change("2002");
            cut.Find("button.find").Click();
            AssertError("Please enter your last name.");

            cut.Find("input[placeholder='Last name']").Change("Jones");
            cut.Find("button.find").Click();
            AssertError("Unable to find your student ID card");

            cut.Find("input[placeholder='Last name']").Change("nguyen");
            cut.Find("button.find").Click();
            // A match navigates without rendering again, so there is no render to wait for.
            Eventually(() => Nav.Uri.EndsWith("/idcardpage"));
            Assert.Equal("103", Saved("ProjectID"));
            Assert.Equal("2002", Saved("StudentID"));
            Assert.Equal("nguyen", Saved("LastName"));
            Assert.StartsWith("Last Refresh: ", Saved("RefreshDate"));
        }

        [Fact]
        public void SavedDetailsOpenTheCard()
        {
            // With all three details already saved, the page is expected to go to the card page on
            // its own, without any input.
            SaveDetails("103", "2002", "Nguyen");

            var cut = Render<IndexPage>();

            cut.WaitForAssertion(() => Assert.EndsWith("/idcardpage", Nav.Uri));
        }

        [Fact]
        public void RefusedSchoolSearchFindsNoSchool()
        {
            // Added after the base constructor's registration, so this wrong-key helper is the one
            // the page resolves; the search's 401 must show as not found.
            Services.AddSingleton<IAPIHelper>(_service.CreateAPIHelper("wrong-key"));
            var cut = Render<IndexPage>();

            SchoolBox(cut).Input("Maple");

            cut.WaitForAssertion(() => Assert.False(cut.Find(".not-found").HasAttribute("hidden")));
            Assert.Empty(cut.FindAll("li"));
        }

        [Fact]
        public void StoppedServiceShowsErrors()
        {
            var stopping = new PhotoServiceFixture();
            Services.AddSingleton<IAPIHelper>(stopping.CreateAPIHelper());
            var cut = Render<IndexPage>();
            PickSchool(cut, "River", "Riverside High");
            cut.Find("input[placeholder='Student ID']").Change("2002");
            cut.Find("input[placeholder='Last name']").Change("Nguyen");

            // The school and details are already set, so the failures that follow come only from
            // calls made after the service stops.
            stopping.Dispose();

            cut.Find("button.find").Click();
            AssertError(cut, "Unable to find your student ID card");
            SchoolBox(cut).Input("Ma");
            SchoolBox(cut).Input("Maple");
            // Searching the stopped service is expected to show the not-found line rather than
            // throw.
            cut.WaitForAssertion(() => Assert.False(cut.Find(".not-found").HasAttribute("hidden")));
        }
    }
}
