/*
 * Shows a stored student's ID card and flips between its front and back images. On initialization,
 * LoadStudent reads the project, student and last-name keys from secure storage and stamps a
 * refresh time. It then fetches the subject and image through the API helper and turns the image
 * bytes into PNG data URIs. When the stored keys are present but no subject comes back,
 * GoToHomePage blanks those keys and returns to the root page. OnSwipe runs AnimateFlip only when
 * a back image exists, and isFlipped chooses which image is current.
 */
using VelraLor.Helpers;
using VelraLor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace VelraLor.Pages
{
    public class IDCardPageBase : ComponentBase
    {
        [Inject] private IAPIHelper _apiHelper { get; set; }
        [Inject] private NavigationManager _navManager { get; set; }

        protected Subject Subject { get; set; }

        // Navigation menu collapse behavior
        protected bool collapseNavMenu = true;
        protected string NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        // Image URIs for front and back
        protected string IDCardImageDataUri { get; set; }
        protected string IDCardBackImageDataUri { get; set; }

        // Which image is currently displayed
        protected bool isFlipped = false;
        protected string CurrentIDCardImageDataUri => isFlipped ? IDCardBackImageDataUri : IDCardImageDataUri;

        // refresh message
        protected string RefreshMessage { get; set; } = string.Empty;

        // Styles for animation
        protected string frontIDCardImageStyle;
        protected string backIDCardImageStyle;

        /// <summary>
        /// Sets the resting styles before the first render, so the front is shown at 0deg with
        /// z-index 1 and the back sits turned away behind it.
        /// </summary>
        public IDCardPageBase()
        {
            UpdateIDCardImageStyles();
        }

        // Update styles for the front and back cards
        private void UpdateIDCardImageStyles()
        {
            // The two strings mirror each other: unflipped, the front is at 0deg and z-index 1
            // while the back is at 180deg and z-index -1, and flipping swaps these values.
            frontIDCardImageStyle = $"width:95vw; max-width:400px; height:auto; position: absolute; box-shadow: 0px 2px 6px rgba(0, 0, 0, 0.3); border: 2px solid #ccc; border-radius: 10px; overflow: hidden; transform: rotateY({(isFlipped ? 180 : 0)}deg); z-index: {(isFlipped ? -1 : 1)};";
            backIDCardImageStyle = $"width:95vw; max-width:400px; height:auto; position: absolute; box-shadow: 0px 2px 6px rgba(0, 0, 0, 0.3); border: 2px solid #ccc; border-radius: 10px; overflow: hidden; transform: rotateY({(isFlipped ? 0 : 180)}deg); z-index: {(isFlipped ? 1 : -1)};";
        }


        /// <summary>
        /// LoadStudent already swallows its own exceptions, so any failure leaves the page rendered
        /// with no subject and empty image URIs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await LoadStudent();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// As async void, callers cannot await this. The keys are set to empty strings rather than
        /// removed, and the IsNullOrEmpty checks treat empty as absent.
        /// </summary>
        protected async void GoToHomePage()
        {
            // erase storage
            await SecureStorage.Default.SetAsync("ProjectID", string.Empty);
            await SecureStorage.Default.SetAsync("StudentID", string.Empty);
            await SecureStorage.Default.SetAsync("LastName", string.Empty);
            await SecureStorage.Default.SetAsync("RefreshDate", string.Empty);

            // home page
            _navManager.NavigateTo($"/", false, false);
        }


        protected void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }


        protected async Task LoadStudent()
        {
            try
            {
                // There is no return after navigating, so the method still goes on to read storage
                // and call the API.
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    _navManager.NavigateTo("/", false, false);
                }
                StateHasChanged();
                string projectID = await SecureStorage.Default.GetAsync("ProjectID");
                string studentID = await SecureStorage.Default.GetAsync("StudentID");
                string lname = await SecureStorage.Default.GetAsync("LastName");
                // The refresh time is stored before the lookup, so the message shows when the
                // attempt was made even if the fetch then fails.
                await SecureStorage.Default.SetAsync("RefreshDate", "Last Refresh: " + DateTime.Now.ToString("f"));
                RefreshMessage = await SecureStorage.Default.GetAsync("RefreshDate");
                // studentID is not checked here and is passed on even if empty.
                if (!string.IsNullOrEmpty(projectID) && !string.IsNullOrEmpty(lname))
                {
                    Subject = await _apiHelper.GetSubject(projectID, studentID, lname);
                    if (Subject == null)
                    {
                        // go back to title page
                        GoToHomePage();
                        // GoToHomePage is not awaited, so navigation may happen after this method
                        // has already returned.
                        return;
                    }
                    MemoryStream img = await _apiHelper.GetImage(projectID, studentID, lname);
                    IDCardImageDataUri = "data:image/png;base64," + Convert.ToBase64String(img.ToArray());
                    // Load back image (if available)
                    if (Subject.BackTemplate != null)
                    {
                        // This is the same GetImage call, with the same arguments, as the front
                        // image.
                        MemoryStream backImg = await _apiHelper.GetImage(projectID, studentID, lname);
                        IDCardBackImageDataUri = "data:image/png;base64," + Convert.ToBase64String(backImg.ToArray());
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected async Task OnSwipe()
        {
            if (!string.IsNullOrEmpty(IDCardBackImageDataUri))
            {
                await AnimateFlip();
            }
        }

        // Transition animation
        private async Task AnimateFlip()
        {
            // The loop draws 19 frames, with i running 0,10,…,180, each with a 10 ms delay and a
            // re-render. Unflipped, the front turns from 0 to 180deg while the back turns 180-i,
            // from 180 down to 0. At i=90 both faces are edge-on.
            for (int i = 0; i <= 180; i += 10)
            {
                frontIDCardImageStyle = $"width:95vw; max-width:400px; height:auto; position: absolute; transition: transform 0.5s ease; box-shadow: 0px 2px 6px rgba(0, 0, 0, 0.3); border: 2px solid #ccc; border-radius: 10px; overflow: hidden; transform: rotateY({(isFlipped ? -1 : 1) * i}deg); z-index: {(isFlipped ? -1 : 1)};";
                backIDCardImageStyle = $"width:95vw; max-width:400px; height:auto; position: absolute; transition: transform 0.5s ease; box-shadow: 0px 2px 6px rgba(0, 0, 0, 0.3); border: 2px solid #ccc; border-radius: 10px; overflow: hidden; transform: rotateY({(isFlipped ? 1 : -1) * (i - 180)}deg); z-index: {(isFlipped ? 1 : -1)};";
                await Task.Delay(10);
                StateHasChanged();
            }
            // isFlipped is toggled only after the loop, so the z-index values keep their starting
            // order throughout the animation. UpdateIDCardImageStyles then writes the final
            // styles, which carry no transition property.
            isFlipped = !isFlipped;
            UpdateIDCardImageStyles(); // Reset final styles
            StateHasChanged();
        }
    }
}
