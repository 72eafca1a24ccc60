namespace VelraLor.Tests
{
    /// <summary>
    /// Shares the one service and the static storage with the page tests, so none of them run in
    /// parallel.
    /// </summary>
    [Collection("PhotoService")]
    public class APIHelperTests
    {
        private readonly PhotoServiceFixture _service;

        public APIHelperTests(PhotoServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task FailureStatusGivesNullNotException()
        {
            // 401: a wrong key.
            Assert.Null(await _service.CreateAPIHelper("wrong-key").GetListOfSchools("Maple"));

            // 404: no such student.
            var api = _service.CreateAPIHelper();
            // Student 1001 of school 101 is Smith, so only the last name misses.
            Assert.Null(await api.GetSubject("101", "1001", "Jones"));
            Assert.Null(await api.GetImage("101", "1001", "Jones"));
        }
    }
}
