/*
 * One person's record as returned by GetSubject. It holds names, grade, teacher, student ID, image
 * and store links, a payment flag, and the front and back card layouts.
 */
namespace VelraLor.Models
{
    public class Subject
    {
        public int SubjectID { get; set; }
        public string? LastName { get; set; }
        public string? FirstName { get; set; }
        public string? Grade { get; set; }
        public string? Teacher { get; set; }
        public string? StudentID { get; set; }
        public string? ImageName { get; set; }
        public string? ImageURL { get; set; }
        public string? HighResImageURL { get; set; }
        public string? StoreLink { get; set; }

        public bool IsActivityPaid { get; set; }

        /// <summary>
        /// Front layout; BackTemplate below holds the reverse side's layout.
        /// </summary>
        public IDTemplate? Template { get; set; }
        public IDTemplate BackTemplate { get; set; }
    }
}
