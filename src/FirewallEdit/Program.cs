namespace JalvaRio
{
    static class Program
    {
        /// <summary>
        /// FirewallEdit.exe NAME PATH: adds an inbound rule for the executable at PATH. Started
        /// elevated by the seeker when no such rule exists.
        /// </summary>
        static void Main(string[] args)
        {
            FirewallEdit.SetRule(args[0], args[1]);
        }
    }
}
