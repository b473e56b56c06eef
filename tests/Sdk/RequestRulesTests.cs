/*
 * Builds ad request URIs with NetworkManager's own builder methods, calling them by reflection,
 * and checks the query parameters each rule produces. Manager fixes the control version, OS
 * version and installation info so that only the argument under test varies. Arg pulls one decoded
 * query value out and returns null when the parameter is absent. Sha1Hex gives the lowercase hex
 * digest that hashes are compared with. The tests share no state, so they are plain facts outside
 * the Host collection.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Xunit;

namespace Tests.Sdk
{
    // The rules the banner requests rest on, through NetworkManager's own URI builders.
    public class RequestRulesTests
    {
        static NetworkManager Manager(string appKey = null, string adUnitId = null, string appId = null)
        {
            return new NetworkManager("9.0.0.14")
            {
                AppKey = appKey, AdUnitId = adUnitId, AppId = appId, OsVersion = "8.10",
                InstallationInfo = new InstallationInfo { InstallationId = "inst1", ControlVersion = "9.0.0.14", DevPlatform = "UWPXAML", ViewMode = "Portrait" }
            };
        }

        static Uri Build(NetworkManager manager, string method, params object[] args)
        {
            // The flags cover both public and non-public instance methods, so a builder is found
            // whatever its access.
            var info = typeof(NetworkManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (Uri)info.Invoke(manager, args);
        }

        static string Arg(Uri uri, string name)
        {
            // Only the first parameter with that name is used, and its value is URL-decoded.
            var pair = uri.Query.TrimStart('?').Split('&').Select(p => p.Split('=')).FirstOrDefault(p => p[0] == name);
            return pair == null ? null : WebUtility.UrlDecode(pair[1]);
        }

        static string Sha1Hex(string s)
        {
            // Convert.ToHexString returns uppercase, so the result is lowered to match the form it
            // is compared with.
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        [Fact]
        public void AppKeyAndHostAppIdFollowTheirRules()
        {
            // An app key of "0" with unit id "0" leaves appKey out, and hostAppId falls back to
            // the AppId.
            var uri = Build(Manager("0", "0", "app7"), "GetAdRequestUri", "0", ContextType.Plain);
            Assert.Equal("https://su-x.adserver.example/Serve2/GetAd", uri.GetLeftPart(UriPartial.Path));
            Assert.Null(Arg(uri, "appKey"));
            Assert.Equal("app7", Arg(uri, "hostAppId"));

            // With a real unit id, hostAppId takes the unit id over AppId.
            uri = Build(Manager("key1", "unit9", "app7"), "GetAdRequestUri", "key1", ContextType.Plain);
            Assert.Equal("key1", Arg(uri, "appKey"));
            Assert.Equal("unit9", Arg(uri, "hostAppId"));

            // An empty key with no ids drops both parameters.
            uri = Build(Manager(""), "GetAdRequestUri", "", ContextType.Plain);
            Assert.Null(Arg(uri, "appKey"));
            Assert.Null(Arg(uri, "hostAppId"));
        }

        [Theory]
        [InlineData("Default", "p")]
        [InlineData("MediatorPlacement", "am")]
        [InlineData("RotatorPlacement", "ar")]
        [InlineData("GamePlacement", "ge")]
        [InlineData("GameMediatorPlacement", "gm")]
        [InlineData("GameRotatorPlacement", "gr")]
        [InlineData("None", null)]
        public void ContextCodes(string context, string code)
        {
            // Each context type maps to a short ctx code, and None sends no ctx at all.
            Assert.Equal(code, Arg(Build(Manager(), "GetAdRequestUri", null, Enum.Parse<ContextType>(context)), "ctx"));
        }

        [Fact]
        public void ScreenBlockOnlyWithScreenInformation()
        {
            var manager = Manager();
            // No screen parameters are sent until screenInformation is set.
            Assert.Null(Arg(Build(manager, "GetAdRequestUri", null, ContextType.Plain), "screenWidth"));
            manager.screenInformation = new ScreenInformation { Width = 480.9, Height = 800, DPI = 2.5, Diagonal = 4.7, ResolutionScale = 160 };
            var uri = Build(manager, "GetAdRequestUri", null, ContextType.Plain);
            // 480.9 becomes 480 because the width is cut to a whole number, not rounded. DPI and
            // diagonal keep two decimals, so 2.5 becomes 2.50.
            Assert.Equal("480", Arg(uri, "screenWidth"));
            Assert.Equal("800", Arg(uri, "screenHeight"));
            Assert.Equal("2.50", Arg(uri, "DPI"));
            Assert.Equal("4.70", Arg(uri, "screenDiagonal"));
            Assert.Equal("160", Arg(uri, "scaleFactor"));
        }

        [Fact]
        public void ClickLogTakesTheCallersViewMode()
        {
            var uri = Manager("key1").GetClickLogRequestUri(101, "LandscapeFlipped", "Text", ContextType.Plain);
            Assert.Equal("https://su-x.adserver.example/Serve2/LogAdClick", uri.GetLeftPart(UriPartial.Path));
            // The viewMode argument wins over the Portrait stored in InstallationInfo.
            Assert.Equal("LandscapeFlipped", Arg(uri, "viewMode"));
            Assert.Equal("101", Arg(uri, "textAdId"));
            Assert.Equal("Text", Arg(uri, "adType"));
        }

        [Fact]
        public void ImpressionHashIsSha1OfAdHashAndInstallationId()
        {
            // HashGenerator.Generate is plain SHA-1 in lowercase hex.
            Assert.Equal(Sha1Hex("ab12"), HashGenerator.Generate("ab12"));
            var ad = new TextAdInfo { Hash = "h101", AdId = 101, TextAdId = 101, Time = "1700000000", AdType = "Text" };
            var uri = Build(Manager(), "GetLogAdImpressionUri", ad, ContextType.Plain);
            // The impression hash joins the ad's Hash and the installation id with nothing between
            // them, h101 + inst1, before hashing.
            Assert.Equal(Sha1Hex("h101inst1"), Arg(uri, "hash"));
            Assert.Equal("101", Arg(uri, "adId"));
        }
    }
}
