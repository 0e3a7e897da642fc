/*
 * Checks that the FileIO stream serializers round-trip a [Serializable] class through a
 * MemoryStream. It also checks that Deserialize returns null instead of throwing when the bytes
 * are unreadable or hold a type other than the saved ones.
 */
using System;
using System.IO;
using DORNEMEX.Utility.FileIO;
using Xunit;

namespace Tests.Utility
{
	public class BinaryStreamSerializerTests
	{
		[Serializable]
		public class Saved
		{
			public string name;
			public int laps;
			public float[] times;
		}

		[Fact]
		public void WritesAndReadsBackAValue()
		{
			IStreamSerializer s = new BinaryStreamSerializer();
			using (var stream = new MemoryStream())
			{
				s.Serialize(stream, new Saved { name = "Driver", laps = 3, times = new[] { 31.5f, 30.25f, 30.75f } });
				Assert.True(stream.Length > 0);

				// Serialize leaves the position at the end of the stream, so without this rewind
				// the read would find no data.
				stream.Position = 0;
				Saved back = s.Deserialize<Saved>(stream);

				Assert.Equal("Driver", back.name);
				Assert.Equal(3, back.laps);
				Assert.Equal(new[] { 31.5f, 30.25f, 30.75f }, back.times);
			}
		}

		[Fact]
		public void JsonWritesAndReadsBackAnAccentedName()
		{
			IStreamSerializer s = new JsonStreamSerializer();
			using (var stream = new MemoryStream())
			{
				// The accented characters check that the JSON serializer's text encoding keeps
				// non-ASCII letters through the round trip.
				s.Serialize(stream, new Saved { name = "José Müller", laps = 3 });

				stream.Position = 0;
				Assert.Equal("José Müller", s.Deserialize<Saved>(stream).name);
			}
		}

		[Fact]
		public void UnreadableStreamGivesDefault()
		{
			IStreamSerializer s = new BinaryStreamSerializer();
			using (var stream = new MemoryStream(new byte[] { 1, 2, 3, 4 }))
			{
				// Four arbitrary bytes are no valid payload; null is the default for the reference
				// type Saved.
				Assert.Null(s.Deserialize<Saved>(stream));
			}
		}

		[Fact]
		public void ReadsNoTypeOutsideTheSavedOnes()
		{
			// The binary serializer and the JSON one the saves use.
			foreach (IStreamSerializer s in new IStreamSerializer[] { new BinaryStreamSerializer(), new JsonStreamSerializer() })
			{
				using (var stream = new MemoryStream())
				{
					// StringBuilder is not one of the saved types, so both serializers must refuse
					// it even when asked for plain object.
					s.Serialize(stream, new System.Text.StringBuilder("Driver"));
					stream.Position = 0;
					Assert.Null(s.Deserialize<object>(stream));
				}
			}
		}
	}
}
