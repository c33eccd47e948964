/*
 * Declares a result type with no members, so its instances carry no data.
 */
namespace VelvaTec.Hl7ProfileValidator.Models
{
    public class ProfileValidatorResult
    {
    }
}
