/*
 * A project entry, deserialized from the list GetListOfSchools returns.
 */
using System;

namespace VelraLor.Models
{
    public class Project
    {
        public int ProjectID { get; set; }
        public string? Name { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
