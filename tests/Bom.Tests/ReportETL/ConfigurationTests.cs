/*
 * Checks that BomETLConfigure saves and loads its configuration file unchanged, and that it
 * refuses licence keys. The first test removes the file and expects Load to throw
 * KeyNotFoundException. It then sets the extraction, transformation and loading sections with
 * their connection details and saves them. A new instance loads the file, and the test compares
 * serialized forms and how each password was stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ReportETLConfigure;
using ReportETLConfigure.ETL;
using Xunit;

namespace Bom.Tests.ReportETL
{
    public class ConfigurationTests
    {
        [Fact]
        public void ASavedConfigurationLoadsBackTheSame()
        {
            // Reading BfdRoot.Path creates and registers the data folder before BomETLConfigure
            // looks for its file.
            _ = BfdRoot.Path;
            BfdRoot.UseConfiguration(null);
            var config = new BomETLConfigure();
            Assert.Throws<KeyNotFoundException>(() => config.Load());

            var et = new Extraction();
            et.BD.Date = new DateTime(2026, 3, 5);
            // Unlike the report connection below, this one does not set IsSavePlain. The asserts
            // show its password is not stored in plain text.
            var archive = new DbConnectInfo(et) { Server = "archive-host", UserPlain = "reader", PassPlain = "secret" };
            var trs = new Transformation();
            var ld = new Loading { SaveUnit = 6 };
            var report = new DbConnectInfo(ld) { Server = "report-host", IsSavePlain = true, UserPlain = "writer", PassPlain = "secret2" };
            Assert.True(config.TrySetExtraction(ref et, archive));
            Assert.True(config.TrySetTransformation(ref trs));
            Assert.True(config.TrySetLoading(ref ld, report));
            Assert.True(config.SaveConfiguration());

            var loaded = new BomETLConfigure();
            Assert.True(loaded.Load());
            Assert.True(loaded.TryGetExtraction(out Extraction et2));
            Assert.True(loaded.TryGetTransformation(out Transformation trs2));
            Assert.True(loaded.TryGetLoading(out Loading ld2));

            // Comparing the serialized XML checks every saved value of each section.
            Assert.Equal(et.Serialize().ToString(), et2.Serialize().ToString());
            Assert.Equal(trs.Serialize().ToString(), trs2.Serialize().ToString());
            Assert.Equal(ld.Serialize().ToString(), ld2.Serialize().ToString());
            // The archive password was kept encrypted, the report one in plain text.
            Assert.Equal("secret", et2.PassPlain);
            string file = File.ReadAllText(BfdRoot.ConfFile);
            Assert.DoesNotContain(">secret<", file);
            Assert.Contains(">secret2<", file);
        }

        [Fact]
        public void EveryLicenceKeyIsRefused()
        {
            var config = new BomETLConfigure();

            // A well-formed key and an empty one are both refused, and no licence is added or made
            // active.
            Assert.False(config.ActivateLicenseKey("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY"));
            Assert.False(config.ActivateLicenseKey(string.Empty));
            Assert.Empty(config.Licenses);
            Assert.Null(config.GetActiveLicense());
        }
    }
}
