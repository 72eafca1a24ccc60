/*
 * The lookups APIHelper implements. There, each one returns null when the service answers with a
 * non-success status.
 */
using VelraLor.Models;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace VelraLor.Helpers
{
    public interface IAPIHelper
    {
        Task<List<Project>?> GetListOfSchools(string searchString);
        Task<Subject?> GetSubject(string projectID, string studentID, string lastName);
        Task<MemoryStream?> GetImage(string projectID, string studentID, string lastName);
    }
}
