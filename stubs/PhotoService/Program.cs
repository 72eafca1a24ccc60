// Stands in for the photo web service that the app calls through APIHelper: schools, students and card images from its own data.
using System.Text.Json;
using VelraLor.Models;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

string root = app.Environment.ContentRootPath;
var data = JsonSerializer.Deserialize<PhotoData>(File.ReadAllText(Path.Combine(root, "data.json")))!;

// Every request must carry this service's key in the "ApiKey" header.
app.Use(async (context, next) =>
{
    if (context.Request.Headers["ApiKey"] != app.Configuration["ApiKey"])
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
});

app.MapGet("projects/get", (string? searchParam) =>
    data.Projects.Where(p => p.Name!.Contains(searchParam ?? string.Empty, StringComparison.OrdinalIgnoreCase)));

app.MapGet("subjects/get", (int projectID, string? studentID, string? lastName) =>
    data.Find(projectID, studentID, lastName) is { } subject ? Results.Ok(subject) : Results.NotFound());

app.MapGet("subjects/getimage", (int projectID, string? studentID, string? lastName) =>
    data.Find(projectID, studentID, lastName) is { } subject
        ? Results.File(Path.Combine(root, "images", subject.ImageName!), "image/png")
        : Results.NotFound());

app.Run();

/// <summary>
/// The schools and students that the service answers from, as data.json holds them.
/// </summary>
public class PhotoData
{
    public List<Project> Projects { get; set; } = new();
    public List<Student> Students { get; set; } = new();

    /// <summary>
    /// The student of that school with that student ID and last name, the last name ignoring case.
    /// </summary>
    public Subject? Find(int projectID, string? studentID, string? lastName)
    {
        return Students.FirstOrDefault(s => s.ProjectID == projectID && s.StudentID == studentID
            && string.Equals(s.LastName, lastName, StringComparison.OrdinalIgnoreCase));
    }
}

/// <summary>
/// A subject together with the school it belongs to.
/// </summary>
public class Student : Subject
{
    public int ProjectID { get; set; }
}
