namespace CyneRix.Anirah
{
    /// <summary>
    /// Id's van de captions in het taalbestand.
    /// </summary>
    public enum CaptionKey
    {
        /// <summary>
        /// These numbers are the caption ids in the language file, so renumbering breaks the
        /// captions.
        /// </summary>
        RuleStandard = 1,
        RuleDice = 2,
        RuleExtreme = 3,
        RuleExtremeDice = 4,
    }
}
