using System;
using System.ComponentModel;
using System.Reflection;
using ILOG.Views.Gantt.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    public class LicensingTests
    {
        class KeyContext : LicenseContext
        {
            readonly string _key;
            readonly LicenseUsageMode _mode;

            public KeyContext(string key, LicenseUsageMode mode)
            {
                _key = key;
                _mode = mode;
            }

            public override LicenseUsageMode UsageMode { get { return _mode; } }

            public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly)
            {
                return _key;
            }
        }

        [Fact]
        public void TimeScaleWithoutKeyIsRefused()
        {
            Assert.Throws<LicenseException>(() => new TimeScale());
        }

        [Fact]
        public void KeysThatDoNotDecryptAreRefusedAtRunAndDesignTime()
        {
            LicenseContext saved = LicenseManager.CurrentContext;
            try {
                foreach (string key in new[] { "not a key", Convert.ToBase64String(new byte[9 + 256]) }) {
                    LicenseManager.CurrentContext = new KeyContext(key, LicenseUsageMode.Runtime);
                    Assert.Throws<LicenseException>(() => new TimeScale());
                }
                LicenseManager.CurrentContext = new KeyContext(null, LicenseUsageMode.Designtime);
                Assert.Throws<LicenseException>(() => new TimeScale());
            } finally {
                LicenseManager.CurrentContext = saved;
            }
        }

        [Fact]
        public void TimeControlWithoutLicenseRefusesToPaint()
        {
            using (TimeScale scale = new TimeScale(false) { Width = 200 }) {
                Assert.Throws<LicenseException>(() => scale.ToImage());
            }
        }
    }
}
