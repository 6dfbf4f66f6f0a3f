using System;

namespace GALMEZA.CrossPromo
{
    // A server's address as the game's settings give it.
    [Serializable]
    public class JsonCollection
    {
        public string IPAdress;
        public int Port;
    }
}
