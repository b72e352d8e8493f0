using System;
using SelbeRix.Config;
using SelbeRix.Network;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void RequestGoesOutWithAFixed32LengthPrefix()
        {
            var req = new PBMsgRequest { account_id = "u1", msg_id = 1019, verify_msg = new byte[] { 1, 2 }, msg = new byte[] { 3 } };
            byte[] framed = Util.ProtoSerializeWithLength(req);
            Assert.Equal(framed.Length - 4, BitConverter.ToInt32(framed, 0));
            Assert.Equal(Util.ProtoSerialize(req), framed[4..]);
            Assert.Equal(1019, Util.ProtoDeserializeWithLength<PBMsgRequest>(framed).msg_id);
        }
    }
}
