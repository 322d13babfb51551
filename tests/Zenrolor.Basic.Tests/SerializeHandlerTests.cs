/*
 * Round-trips objects through SerializeHandler in three forms. A DeviceManage and its variables go
 * through a binary file, a DataSourceItem goes through a SOAP file, and a ProjectWizard and a
 * DataTable go through XML text. Each reader is also given input it cannot use, and it returns
 * null for that input instead of throwing.
 */
using System.Data;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class SerializeHandlerTests
    {
        [Fact]
        public void RoundTripsADeviceThroughABinaryFile()
        {
            using (TempFolder folder = new TempFolder())
            {
                DeviceManage device = new DeviceManage { DeviceName = "PLC1", ComPort = "COM3" };
                device.AllVarList.Add(new Variable { Name = "Temperature", Maxvalue = 100 });
                int refreshed = 0;
                // The handler is subscribed before saving, so the round trip also covers a
                // variable whose Refresh event has a subscriber.
                device.AllVarList[0].Refresh += sender => refreshed++;
                // The devices subfolder does not exist in the new temp folder, so Serialize has to
                // create it before writing.
                string file = folder.File("devices/PLC1.dat");
                SerializeHandler.Serialize(device, file);
                DeviceManage read = SerializeHandler.Deserialize<DeviceManage>(file);
                Assert.Equal("COM3", read.ComPort);
                Assert.Equal("Temperature", read.AllVarList[0].Name);
                Assert.Equal(100f, read.AllVarList[0].Maxvalue);
                Assert.Null(SerializeHandler.Deserialize<DeviceManage>(folder.File("missing.dat")));

                // A file holding a type that a device isn't made of is not read.
                device.AllVarList[0].Value = new System.Version(1, 2);
                SerializeHandler.Serialize(device, file);
                // The result is null, the same as for the missing file above.
                Assert.Null(SerializeHandler.Deserialize<DeviceManage>(file));
            }
        }

        [Fact]
        public void RoundTripsAnObjectThroughASoapFile()
        {
            using (TempFolder folder = new TempFolder())
            {
                string file = folder.File("item.xml");
                SerializeHandler.SerializeXml(new DataSourceItem { Name = "Main", ConnectionTimeout = 9 }, file);
                DataSourceItem read = SerializeHandler.DeserializeXml<DataSourceItem>(file);
                Assert.Equal("Main", read.Name);
                Assert.Equal(9, read.ConnectionTimeout);
                Assert.Null(SerializeHandler.DeserializeXml<DataSourceItem>(folder.File("missing.xml")));
            }
        }

        [Fact]
        public void RoundTripsObjectsThroughXmlText()
        {
            string xml = SerializeHandler.SerializeObject(new ProjectWizard { Name = "监控", ImageIndex = 3 });
            ProjectWizard read = SerializeHandler.DeserializeObject<ProjectWizard>(xml);
            Assert.Equal("监控", read.Name);
            Assert.Equal(3, read.ImageIndex);
            // The two null cases differ in kind: a null object serializes to an empty string,
            // while an empty string deserializes to null.
            Assert.Equal("", SerializeHandler.SerializeObject<ProjectWizard>(null));
            Assert.Null(SerializeHandler.DeserializeObject<ProjectWizard>(""));

            DataTable table = new DataTable("Alarms");
            table.Columns.Add("Text");
            table.Rows.Add("过温");
            // Only the row's element is checked, so the XML around it can change without failing
            // this test.
            Assert.Contains("<Text>过温</Text>", SerializeHandler.SerializeDataTable(table));
        }
    }
}
