/*
 * Checks that MyJson writes and reads jobs under their JSON property names rather than their C#
 * names. It also checks that MyJson returns null instead of throwing for null, empty, truncated or
 * out-of-range input.
 */
using System.Collections.Generic;
using LibJson;
using Xunit;

public class LibJsonTests
{
    [Fact]
    public void JobRoundTripUsesTheJsonPropertyNames()
    {
        MyJob job = new MyJob
        {
            JobID = "J1",
            ABILITY_Size = 7,
            NVMDATA_RollerCount = 5000000000UL,
            MyJobImageMode = new List<MyJobImageMode> { new MyJobImageMode { Mode = "Color", Resolution = 300 } }
        };

        string json = MyJson.SerializeObject(job);
        // ABILITY_Size is written as ABILITY_ABILITY_Size and MyJobImageMode as UI_ImageMode. The
        // roller count 5000000000, beyond 32 bits, must come back intact.
        Assert.Contains("\"ABILITY_ABILITY_Size\":7", json);
        Assert.Contains("\"UI_ImageMode\":[{\"Mode\":\"Color\"", json);

        MyJob back = MyJson.DeserializeObject<MyJob>(json);
        Assert.Equal("J1", back.JobID);
        Assert.Equal(7u, back.ABILITY_Size);
        Assert.Equal(5000000000UL, back.NVMDATA_RollerCount);
        Assert.Equal(300, back.MyJobImageMode[0].Resolution);
    }

    [Fact]
    public void NullEmptyAndMalformedInputGiveNull()
    {
        Assert.Null(MyJson.SerializeObject<MyJob>(null));
        Assert.Null(MyJson.DeserializeObject<MyJob>(null));
        Assert.Null(MyJson.DeserializeObject<MyJob>(""));
        Assert.Null(MyJson.DeserializeObject<MyJob>("{\"JobID\":"));
        // A value out of range for its field fails the whole record.
        Assert.Null(MyJson.DeserializeObject<MyJob>("{\"JobID\":\"J\",\"DI_JamCount\":3000000000}"));
    }
}
