// Stand-in for Stan's Assets (Android Native): GP_ConnectionResultCode, why a Google Play connection failed.
public enum GP_ConnectionResultCode
{
    SERVICE_MISSING
}
