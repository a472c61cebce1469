/*
 * Describes an IIDName that acts as a factory for video decoders, built either with no input or
 * from a DataSet.
 */
namespace TORTAVIA.NetView.AddIn {
    using System.Data;
    using IVideoDecode = TORTAVIA.NetView.Module.Entity.IVideoDecode;
    using IIDName = TORTAVIA.NetView.Module.IIDName;

    public interface IVideoDecodeRegister : IIDName {
        IVideoDecode CreateVideoDecode();

        IVideoDecode CreateVideoDecodeFromDataSet( DataSet ds );
    }
}
