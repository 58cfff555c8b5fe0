/*
 * Exposes one setting, the CfApi transfer buffer size, as an int.
 */
namespace CloudFileApi
{
	internal interface ICloudFilterApiCallbacksSettings
	{
		int GetCFApiTransferBufferSize();
	}
}
