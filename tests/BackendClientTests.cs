using System.Collections.Generic;
using CoreLib.Serialization;
using zenmetor.Telbeto;
using Xunit;

public class BackendClientTests
{
    // A protocol 2 body as RawSocketConnection writes and reads it when compressed and encrypted:
    // BSON of the request, LZ4 block, AES with the session key in base64, and back.
    [Fact]
    public void CompressedEncryptedBodyReadsBackAsTheRequest()
    {
        var request = new SetAttributesRequest("p1", new List<PlayerAttribute> { new PlayerAttribute("level", 12), new PlayerAttribute("note", new string('x', 300)) }, "t1");
        byte[] key = Encryption.GenerateSessionKey();
        string body = Encryption.EncryptAES(Compression.Compress(Bson.SerializeToByteArray(request, null)), key);

        byte[] bson = Compression.Decompress(Encryption.DecryptAES(body, key, true));
        var back = (SetAttributesRequest)Bson.DeserializeFromBson(bson, typeof(SetAttributesRequest));

        Assert.Equal("t1", back.passthrough);
        Assert.Equal("p1", back.playerId);
        Assert.Equal(12, back.attributes[0].value);
        Assert.Equal(new string('x', 300), back.attributes[1].value);
    }
}
