/*
 * Holds the login result that LoginManager builds from the server reply and HttpMessageClient
 * stores.
 */
namespace SelbeRix.Common.Match3
{
    public class M3LoginToken
    {
        public string msg;
        public int code;
        public string device_token;
        public int timestamp;
        public User user;
        public class User
        {
            public string name;
            public int id;
            public string username;
        }
    }
}
