namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Handler signature for wizard activation events.
	/// </summary>
	public delegate void WizardActivateEventHandler (object sender, WizardActivateEventArgs e);

}
