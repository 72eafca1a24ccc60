using VelraLor.Helpers;
using VelraLor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace VelraLor.Pages
{
    public class IndexBase : ComponentBase
    {
        [Inject] private IAPIHelper _apiHelper { get; set; }
        [Inject] private NavigationManager _navManager { get; set; }

        protected List<Project> MatchingProjects { get; set; } = new List<Project>();

        protected Project SelectedProject { get; set; }

        protected string LastName { get; set; } = string.Empty;

        protected string StudentID { get; set; } = string.Empty;

        string? _schoolName;
        protected string SchoolName
        {
            get
            {
                // Null-coalescing here means the Length checks in FindSchool never throw, even
                // before any value has been bound.
                _schoolName ??= string.Empty;
                return _schoolName;
            }
            set
            {
                _schoolName = value;
                // Every assignment runs a search, including the one made by SelectProject. That
                // second search is why FindSchool compares the single result against
                // SelectedProject.
                FindSchool();
            }
        }

        protected string ErrorMessage { get; set; } = string.Empty;
        protected bool HelpHidden { get; set; } = true;
        protected bool ErrorMessageHidden { get; set; } = true;
        protected bool SchoolMessageHidden { get; set; } = true;
        protected bool SchoolErrorMessageHidden { get; set; } = true;


        protected override async Task OnInitializedAsync()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    ErrorMessage = "No internet connection.  Please connect to the internet and try again.";
                    ErrorMessageHidden = false;
                    return;
                }
                // These three keys are written together by FindSubject and cleared together on the
                // card page. A stored empty string counts as "not saved" in the check below.
                string projectID = await SecureStorage.Default.GetAsync("ProjectID");
                string studentID = await SecureStorage.Default.GetAsync("StudentID");
                string lname = await SecureStorage.Default.GetAsync("LastName");

                // StudentID is not part of this check, so a saved project and last name with an
                // empty student number still attempt the lookup.
                if (!String.IsNullOrEmpty(projectID) && !String.IsNullOrEmpty(lname))
                {
                    // A non-null subject means the saved details still match, so the form is
                    // skipped and the card page opens directly.
                    var subject = await _apiHelper.GetSubject(projectID, studentID, lname);
                    if (subject != null)
                    {
                        GoToIDCardPage();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected void ToggleHelp()
        {
            HelpHidden = !HelpHidden;
            StateHasChanged();
        }

        /// <summary>
        /// This is async void, so callers cannot await it; a failed search is caught here and finds
        /// no school. StateHasChanged is called at the end because the render that follows the
        /// setter can happen before the search returns.
        /// </summary>
        protected async void FindSchool()
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                ErrorMessage = "No internet connection.  Please connect to the internet and try again.";
                ErrorMessageHidden = false;
                return;
            }
            // Clearing first means a shorter or failed query never leaves results from an earlier
            // search on screen.
            MatchingProjects.Clear();
            // check to make sure school name is 3 or more characters
            if (SchoolName.Length > 0)
            {
                // Searches start only at three or more characters; for example "ab" shows the hint
                // message and makes no call.
                if (SchoolName.Length >= 3)
                {
                    try
                    {
                        MatchingProjects = await _apiHelper.GetListOfSchools(SchoolName) ?? new List<Project>();
                    }
                    catch (Exception)
                    {
                        MatchingProjects = new List<Project>();
                    }
                    if (MatchingProjects.Count > 0)
                    {
                        SchoolErrorMessageHidden = true;
                        SchoolMessageHidden = true;
                    }
                    if (MatchingProjects.Count == 1 || SelectedProject != null && SchoolName == FixProjectName(SelectedProject.Name!))
                    {
                        // if only one school is found, or the current school name is the selected
                        // project's, and the selected project is in the list, then clear the
                        // MatchingProjects list
                        if (SelectedProject != null)
                        {
                            // After a school is picked, its trimmed name is searched again and
                            // returns that school, with any other season of it. Clearing the list
                            // stops the dropdown from reopening on the school that is already chosen.
                            if (MatchingProjects.Any(p => p.ProjectID == SelectedProject.ProjectID))
                                MatchingProjects.Clear();
                        }
                    }
                    if (MatchingProjects.Count == 0 && SelectedProject == null)
                    {
                        // if no schools are found, then the user might be search for an archived school
                        SchoolErrorMessageHidden = false;
                    }
                    else if (MatchingProjects.Count == 0 && SelectedProject != null)
                    {
                        // No matches while a school is still selected is treated as acceptable, so
                        // no error is shown.
                        SchoolErrorMessageHidden = true;
                    }
                    else if (MatchingProjects.Count > 0)
                    {
                        // a school was found
                        SelectedProject = null;
                    }
                }
                else if (SchoolName.Length < 3)
                {
                    // Shortening the text below three characters drops the selection, so
                    // FindSubject will ask for a school again.
                    SelectedProject = null;
                    SchoolErrorMessageHidden = true;
                    SchoolMessageHidden = false;
                }
            }
            else
            {
                SchoolErrorMessageHidden = true;
                SchoolMessageHidden = true;
            }
            StateHasChanged();
        }


        protected async void SelectProject(Project project)
        {
            if (project == null)
                return;

            SelectedProject = project;

            // Assigning SchoolName here triggers FindSchool, so the steps below run before that
            // search's await resumes.
            SchoolName = FixProjectName(project.Name);

            SchoolErrorMessageHidden = true;
            SchoolMessageHidden = true;
            MatchingProjects.Clear();

            StateHasChanged();
        }

        /// <summary>
        /// Only one season suffix is removed, and only when it is preceded by a space. For example
        /// "North High Fall23-24" becomes "North High".
        /// </summary>
        protected string FixProjectName(string name)
        {
            if (name.Contains("Fall22-23"))
                return name.Replace(" Fall22-23", "");
            else if (name.Contains("Fall23-24"))
                return name.Replace(" Fall23-24", "");
            else
                return name;
        }



        protected async void FindSubject()
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
            {
                ErrorMessage = "No internet connection.  Please connect to the internet and try again.";
                ErrorMessageHidden = false;
                return;
            }
            // clear error message
            ErrorMessageHidden = true;
            ErrorMessage = string.Empty;

            // check if a school was selected
            if (SelectedProject == null)
            {
                ErrorMessageHidden = false;
                ErrorMessage = "Please select a school.";

                StateHasChanged();
                return;
            }

            // check if student id is filled
            if (string.IsNullOrEmpty(StudentID))
            {
                ErrorMessageHidden = false;
                ErrorMessage = "Please enter a Student ID number.";

                StateHasChanged();
                return;
            }

            // check if last name is filled
            if (string.IsNullOrEmpty(LastName))
            {
                ErrorMessageHidden = false;
                ErrorMessage = "Please enter your last name.";

                StateHasChanged();
                return;
            }
            Subject? subject = null;
            try
            {
                subject = await _apiHelper.GetSubject(SelectedProject.ProjectID.ToString(), StudentID, LastName);
            }
            catch (Exception)
            {
            }
            // check if subject does not exist; a failed lookup is told the same way
            if (subject == null)
            {
                ErrorMessageHidden = false;
                ErrorMessage = "Unable to find your student ID card based on the provided information. Check and make sure the information above is correct.  If it is, contact your school office for help.";

                StateHasChanged();
                return;
            }

            // Saving happens only after the lookup succeeds, so storage never holds details that
            // failed to match.
            await SecureStorage.Default.SetAsync("ProjectID", SelectedProject.ProjectID.ToString());
            await SecureStorage.Default.SetAsync("StudentID", StudentID);
            await SecureStorage.Default.SetAsync("LastName", LastName);
            // The value is stored already formatted for display, for example "Last Refresh: "
            // followed by the long date and short time.
            await SecureStorage.Default.SetAsync("RefreshDate", "Last Refresh: " + DateTime.Now.ToString("f"));

            GoToIDCardPage();
        }


        protected void GoToIDCardPage()
        {
            _navManager.NavigateTo($"/idcardpage", false, false);
        }
    }
}
