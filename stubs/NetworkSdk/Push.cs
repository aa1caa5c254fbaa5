// Stands in for the network SDK's push message classes, as the SoldeLix model names them.
using ProtoBuf;

namespace com.zenmerix.game.push
{
	[ProtoContract] public class Devices
	{
		public enum Type { }
	}
	[ProtoContract] public class Device { }
	[ProtoContract] public class DeviceType { }
	[ProtoContract] public class Notification { }
	[ProtoContract] public class PushToDevice { }
	[ProtoContract] public class Error { }
	[ProtoContract] public class RegisterPushObject { }
	[ProtoContract] public class PushObjectRegistration { }
	[ProtoContract] public class UnregisterPushObject { }
	[ProtoContract] public class PushObjectUnregistered { }
	[ProtoContract] public class EnablePushNotification { }
	[ProtoContract] public class PushRegistration { }
	[ProtoContract] public class PushContext { }
	[ProtoContract] public class SteamPushRegistration { }
	[ProtoContract] public class SteamPushContext { }
	[ProtoContract] public class TokenMessage { }
	[ProtoContract] public class InvalidTokenMessage { }
	[ProtoContract] public class TokenChangedMessage { }
}
