/*
 * Holds fixed identity, payment-method and game-center keys, and lazily loads the channel record
 * named by CHANNEL.
 */
using System;
using System.Xml.Serialization;

public static class GameConfig {
    public const int GAME_ID = 9;
    public const string GAME_NAME = "euclid";
    public const string CHANNEL = "euclidNorrorixOSa01";
    public readonly static bool DEBUG;

    public const string PAYMENT_METHOD_TEST = "testMobile";
    public const string PAYMENT_METHOD_GOOGLE_PLAY = "googleplayMobile";
    public const string PAYMENT_METHOD_APPLE_IOS = "appleIos";
    public const string PAYMENT_METHOD_APPLE_MAC = "appleMac";
    public const string PAYMENT_METHOD_ALIPAY = "alipay";

    public const string GAME_CENTER_IOS = "ios";
    public const string GAME_CENTER_GOOGLE = "google";

    private static GameChannel _channel;
    /// <summary>
    /// The first read looks the channel up through DataHelper, throws when none is found, and
    /// replaces a version or showVersion starting with "$" by "0.0.0" before caching; later reads
    /// return the cached object.
    /// </summary>
    public static GameChannel Channel {
        get {
            if (_channel != null) {
                return _channel;
            }

            _channel = DataHelper.GetGameChannel(CHANNEL);
            if (_channel == null) {
                throw new Exception("Channel not found: " + CHANNEL);
            }

            if (_channel.version.StartsWith("$")) {
                _channel.version = "0.0.0";
            }

            if (_channel.showVersion.StartsWith("$")) {
                _channel.showVersion = "0.0.0";
            }

            return _channel;
        }
    }

    public enum Source {
        UNIC = 1,
        GOOGLE = 102,
        APPLE = 42,
        BRALEZA = 38
    }
}
