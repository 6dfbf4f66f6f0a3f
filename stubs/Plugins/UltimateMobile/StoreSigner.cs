// Stand-in for Google Play's signing of purchases: a purchase token is the purchase's JSON and the store's RSA signature of it.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

internal static class StoreSigner
{
    private static readonly RSA _key = LoadKey();
    private static int _orders;

    internal static string Sign(string productId)
    {
        _orders++;
        var json = JsonConvert.SerializeObject(new { orderId = "GPA.STANDIN." + _orders, productId = productId });
        var data = Encoding.UTF8.GetBytes(json);
        var signature = _key.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return Convert.ToBase64String(data) + "." + Convert.ToBase64String(signature);
    }

    private static RSA LoadKey()
    {
        using (var stream = typeof(StoreSigner).Assembly.GetManifestResourceStream("StoreSigningKey.pem"))
        using (var reader = new StreamReader(stream))
        {
            var rsa = RSA.Create();
            rsa.ImportFromPem(reader.ReadToEnd());
            return rsa;
        }
    }
}
