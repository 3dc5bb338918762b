/*
 * Round-trips a Session through a stream. SaveToStream followed by ReadFromStream must give back
 * the same name, step and JSON text.
 */
using System.IO;
using PyTutor.Data;
using Xunit;

namespace PyTutor.Tests
{
    public class SessionTests
    {
        [Fact]
        public void SavedSessionReadsBackWithNameStepAndJson()
        {
            const string json = "{\"C\":\"print(1)\",\"T\":[{\"EVT\":\"O\"}]}";
            var stream = new MemoryStream();
            new Session("Untitled 2", 7, json).SaveToStream(stream);
            // Writing leaves the position after the saved data, so it is reset to 0 before
            // reading.
            stream.Position = 0;

            var read = Session.ReadFromStream(stream);

            Assert.Equal("Untitled 2", read.SessionName);
            Assert.Equal(7, read.CurrentStep);
            Assert.Equal(json, read.Json);
        }
    }
}
