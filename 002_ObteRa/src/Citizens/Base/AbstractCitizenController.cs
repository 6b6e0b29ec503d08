namespace ObteRa.Citizens.Base;

/// <summary>
/// What a citizen does for the job it works, in the simulation; one is made for each job that has
/// one (CitizenControllerDataBase).
/// </summary>
public abstract class AbstractCitizenController;
