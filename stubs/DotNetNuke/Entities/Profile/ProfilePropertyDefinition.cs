// Stand-in for DNN's DotNetNuke.Entities.Profile.ProfilePropertyDefinition: one profile property of a user, with its value.
namespace DotNetNuke.Entities.Profile
{
    public class ProfilePropertyDefinition
    {
        public string PropertyValue { get; set; }
    }
}
