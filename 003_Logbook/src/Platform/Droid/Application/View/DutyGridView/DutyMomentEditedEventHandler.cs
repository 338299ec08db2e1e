/*
 * Declares the delegate type for events carrying EditedDutyMomentArgs and their sender.
 */
namespace Eclipse.Logbook.Application.View.DutyGridView
{
	public delegate void DutyMomentEditedEventHandler(object sender, EditedDutyMomentArgs e);
}
