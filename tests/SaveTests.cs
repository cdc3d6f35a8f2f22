/*
 * Checks that the player save survives a write and a reload. The first load creates player_00.dat
 * with bit 0 of the first character byte set, and edited fields come back unchanged. A file that
 * holds a different serialized type makes the load throw SerializationException.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>The save file.</summary>
public class SaveTests : GameTest
{
	[Fact]
	public void SaveIsWrittenAndReadBack()
	{
		PlayerData fresh = Util.Load_PlayerData();
		Assert.True(File.Exists(Path.Combine(DataDir, "player_00.dat")));
		Assert.True(Util.IsBitOn(fresh._character_collection[0], 0));

		fresh._coin = 123;
		fresh._high_score_forest = 45;
		fresh._stage_info[2] = 0x81;
		Util.Save_PlayerData(fresh);

		PlayerData loaded = Util.Load_PlayerData();
		Assert.Equal(123, loaded._coin);
		Assert.Equal(45, loaded._high_score_forest);
		Assert.Equal(0x81, loaded._stage_info[2]);
	}

	[Fact]
	public void SaveHoldingAForeignTypeIsRefused()
	{
		using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "player_00.dat")))
		{
#pragma warning disable SYSLIB0011
			// The file is written with the same BinaryFormatter but holds a System.Version, so the
			// load must refuse it by type.
			new BinaryFormatter().Serialize(file, new System.Version(1, 2));
#pragma warning restore SYSLIB0011
		}
		Assert.Throws<SerializationException>(() => Util.Load_PlayerData());
	}
}
