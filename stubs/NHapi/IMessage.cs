// Stand-in for NHapi.Base.Model.IMessage (NuGet serves no NHapi): the code only passes it on.
namespace NHapi.Base.Model
{
    public interface IMessage
    {
    }
}
