// Stand-in for the coclass interfaces of the NETVIEWPLAYERADV type library (Interop.NETVIEWPLAYERADVLib) that
// src/NETVIEWPLAYERADVLib names but does not hold. They carry no members of their own: the coclasses of NETVIEWPLAYERADVLib
// implement the interfaces these extend and declare no event members.
namespace NETVIEWPLAYERADVLib
{
    public interface _INetViewPlayEvents_Event
    {
    }

    public interface NetViewPlay : INetViewPlay, _INetViewPlayEvents_Event
    {
    }

    public interface _IDuplexVoiceEvents_Event
    {
    }

    public interface DuplexVoice : IDuplexVoice, _IDuplexVoiceEvents_Event
    {
    }

    public interface ExtendNetView : IExtendNetView
    {
    }
}
