/*
 * Tests the protobuf type model SoldeLix from several sides. A game state it writes must read back
 * through the network connection's GameDataModel. A StatusReport written under its key with
 * ProtoWriter must come back field by field. Every non-interface type the model defines must
 * deep-clone to its own type, and an unknown key must write an empty body and read null.
 * GameState's file dump must refill a fresh GameState. NewState is the shared fixture and Lines
 * makes events comparable by value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.zenmerix.async;
using LorvaTor.EltaVio;
using ProtoBuf;
using ProtoBuf.Meta;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using RentaBex.PlayReal.Plugin.Network;
using Xunit;

public class SoldeLixTests
{
	/// <summary>
	/// Two MovePawn events around a PlayerChange, with next players 1 then 0, so both event order
	/// and event subtypes are exercised.
	/// </summary>
	static GameStateBase NewState() => new GameStateBase
	{
		Events = new List<IEvent> { new MovePawn(0, 2, 4, 2, 2, "Tiger"), new PlayerChange(1, 1), new MovePawn(1, 0, 0, 1, 1, "Ox") },
		NextPlayers = { 1, 0 },
	};

	/// <summary>
	/// Events are compared by type name plus ToString because the deserialized instances are new
	/// objects, so reference equality would always fail.
	/// </summary>
	static string[] Lines(IEnumerable<IEvent> aEvents) => aEvents.Select(e => e.GetType().Name + " " + e).ToArray();

	[Fact]
	public void AGameStateSentByTheGameIsReadBackByTheNetworkClientsModel()
	{
		GameStateBase lState = NewState();
		var lStream = new MemoryStream();
		new SoldeLix().Serialize(lStream, lState);
		// Rewinding is required before reading; otherwise Deserialize would start at the end of
		// what was just written.
		lStream.Position = 0;

		// As GameInfo.LoadGame reads a StatusReport's data.
		TypeModel lModel = new OnitamaServerConnectionHandler(new AsmodeeNet.Foundation.NetworkParameters()).ServerConnection.GameDataModel;
		// The state written by SoldeLix is read by a different model, the one the server
		// connection uses, so both must agree on the layout.
		var lRead = (GameStateBase)lModel.Deserialize(lStream, new GameStateBase(), typeof(GameStateBase));

		Assert.Equal(Lines(lState.Events), Lines(lRead.Events));
		Assert.Equal(new[] { 1, 0 }, lRead.NextPlayers);
	}

	[Fact]
	public void AStatusReportIsReadBackByItsKey()
	{
		const int cStatusReportKey = 52;
		var lReport = new StatusReport { game_id = 77, data = new byte[] { 1, 2, 3 }, turn_id = 5 };
		lReport.players.Add(new com.zenmerix.Player { id = 1, w_w_w_id = 1234, name = "Ann", avatar = new com.zenmerix.Avatar { image = "a.png" } });
		lReport.next_player_ids.AddRange(new[] { 1, 0 });
		lReport.clock.Add(new StatusReport.PlayerClock { player_id = 1, clock = new GameClock { remaining = 90000 } });

		var lModel = new SoldeLix();
		var lStream = new MemoryStream();
		// The report is wrapped as field 1 with a length-prefixed wire type and written through
		// the model's key for StatusReport rather than through Serialize.
		using (var lWriter = new ProtoWriter(lStream, lModel, null))
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, lWriter);
			ProtoWriter.WriteObject(lReport, cStatusReportKey, lWriter);
			// Closing flushes the writer's buffer into lStream before the stream is rewound.
			lWriter.Close();
		}
		lStream.Position = 0;
		StatusReport lRead;
		using (var lReader = new ProtoReader(lStream, lModel, null))
		{
			// The field header must be consumed before ReadObject, mirroring the order used when
			// writing.
			lReader.ReadFieldHeader();
			lRead = (StatusReport)ProtoReader.ReadObject(null, cStatusReportKey, lReader);
		}

		Assert.Equal(77, lRead.game_id);
		Assert.Equal(new byte[] { 1, 2, 3 }, lRead.data);
		Assert.Equal(5, lRead.turn_id);
		Assert.Equal(new[] { 1, 0 }, lRead.next_player_ids);
		// The nested player and avatar fields are checked in one assert, covering the sub-messages
		// together.
		Assert.Equal(new object[] { 1, 1234, "Ann", "a.png" }, new object[] { lRead.players[0].id, lRead.players[0].w_w_w_id, lRead.players[0].name, lRead.players[0].avatar.image });
		Assert.Equal(90000, lRead.clock.First(c => c.player_id == 1).clock.remaining);
	}

	[Fact]
	public void EveryTypeTheModelKnowsComesBackAsItself()
	{
		var lModel = new SoldeLix();
		var lTypes = typeof(StatusReport).Assembly.GetTypes().Concat(typeof(GameStateBase).Assembly.GetTypes())
			.Where(t => lModel.IsDefined(t) && !t.IsInterface).ToList();
		Assert.Equal(239 - 5, lTypes.Count); // knownTypes less its five interfaces
		foreach (Type lType in lTypes)
		{
			// Each goes through the key the model hands out for its type (the events through IEvent's).
			object lValue = lType.IsEnum ? Enum.ToObject(lType, 1) : Activator.CreateInstance(lType);
			object lCopy = lModel.DeepClone(lValue);
			// The null-conditional makes a null copy fail instead of throwing, and FullName as the
			// message names the type that did not round-trip.
			Assert.True(lType == lCopy?.GetType() && (!lType.IsEnum || lValue.Equals(lCopy)), lType.FullName);
		}
	}

	[Fact]
	public void AnUnknownKeyWritesNothingAndReadsNull()
	{
		var lModel = new SoldeLix();
		var lStream = new MemoryStream();
		using (var lWriter = new ProtoWriter(lStream, lModel, null))
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, lWriter);
			// 9999 is not a key the model hands out, so the object body is left empty.
			ProtoWriter.WriteObject(new StatusReport { game_id = 77 }, 9999, lWriter);
			lWriter.Close();
		}
		// Only the field header and an empty length.
		Assert.Equal(new byte[] { 0x0A, 0 }, lStream.ToArray());

		lStream.Position = 0;
		using (var lReader = new ProtoReader(lStream, lModel, null))
		{
			lReader.ReadFieldHeader();
			// Null comes back even though an existing StatusReport instance is passed in to fill.
			Assert.Null(ProtoReader.ReadObject(new StatusReport(), 9999, lReader));
		}
	}

	[Fact]
	public void FillFromFileRestoresWhatDumpToFileWrote()
	{
		// A fresh temporary folder per run gives FillFromFile a data path holding no earlier dump.
		UnityEngine.StandIn.Engine.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "soldelix-" + Guid.NewGuid())).FullName;
		AsmodeeManager.Instance.ProjectSerializerName = "Game";
		var lState = new GameState();
		foreach (IEvent lEvent in NewState().Events)
			lState.AddEvent(lEvent, false);

		// Nothing else writes to that folder, so whatever FillFromFile finds comes from adding the
		// events to lState above.
		var lRead = new GameState();
		lRead.FillFromFile();

		Assert.Equal(Lines(lState.Base.Events), Lines(lRead.Base.Events));
	}
}
