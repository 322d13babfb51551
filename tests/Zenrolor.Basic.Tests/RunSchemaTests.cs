/*
 * Exercises RunSchema's key/value settings file, RunSchema.xml: one test writes, rereads and
 * updates it in the project folder, and the other reads it from the event folder when the project
 * folder has none. Each test sets both paths first, because the schema is reached through the
 * static Instance member, so paths left by another test could otherwise carry over.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class RunSchemaTests
    {
        private readonly RunSchema schema = RunSchema.Instance;

        [Fact]
        public void WritesReadsAndUpdatesTheRunSchema()
        {
            using (TempFolder folder = new TempFolder())
            {
                schema.ProjectPath = folder.Path;
                schema.EventConfigPath = "";
                schema.UpdateToRunSchema(new Dictionary<string, string> { { "Title", "监控" }, { "Port", "502" } });
                Assert.True(File.Exists(folder.File("RunSchema.xml")));
                Assert.True(schema.Exists());
                Assert.True(schema.IsSchemaExists());
                // GetConfigValue returns the stored value when the key exists, and the given
                // default otherwise.
                Assert.Equal("监控", schema.GetConfigValue("Title", "none"));
                Assert.Equal("none", schema.GetConfigValue("Missing", "none"));

                schema.UpdateNodeValueToRunSchema("Port", "503");
                schema.UpdateNodeValueToRunSchema("Host", "plc");
                // Port is replaced in place and Host, absent before, is added, which leaves three
                // entries.
                Assert.Equal(new Dictionary<string, string> { { "Title", "监控" }, { "Port", "503" }, { "Host", "plc" } }, schema.RunSchemaDic);
            }
        }

        [Fact]
        public void ReadsTheEventConfigPathWhenTheProjectHasNoFile()
        {
            using (TempFolder project = new TempFolder())
            using (TempFolder events = new TempFolder())
            {
                File.WriteAllText(events.File("RunSchema.xml"), "<configuration><add key=\"Mode\" value=\"event\" /></configuration>");
                schema.ProjectPath = project.Path;
                schema.EventConfigPath = events.Path;
                schema.ParseFromRunSchema();
                Assert.True(schema.Exists());
                // Exists also counts the file under EventConfigPath, while IsSchemaExists looks
                // only at the project folder.
                Assert.False(schema.IsSchemaExists());
                Assert.Equal("event", schema.GetConfigValue("Mode", "none"));
            }
        }
    }
}
