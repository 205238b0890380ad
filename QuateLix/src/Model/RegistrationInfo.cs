namespace QuateLix.Model
{
    /// <summary>
    /// What the user registers for a drive; Registrar.RegisterUser sends it.
    /// </summary>
    public class RegistrationInfo
    {
        public RegistrationInfo(string firstName, string lastName, string email)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
        }

        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string Email { get; private set; }
        public bool IsOptIn { get; set; }
        public string PreferredLanguage { get; set; }
        public string SerialNumber { get; set; }
        public string OperatingSystem { get; set; }
    }
}
