/*
 * Checks citizen behaviour by driving the game through the host's text commands and then reading
 * both live objects and the screen dump. A residence spawns citizens who wander, an extractor
 * takes them as workers, tired workers go home to rest, and deleting buildings releases workers
 * and removes residents. Most tests start from StaffedExtractor, so citizens, workplace and player
 * position are the same in each.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CitizenTests : GameTest
{
    /// <summary>
    /// Starts a new game, builds the first build-list entry (the residence) where the player
    /// starts, then builds the second entry at (106, 100) and adds the given number of workers. Its
    /// residence brings two citizens, so more than two workers cannot be hired.
    /// </summary>
    static Extractor StaffedExtractor(int workers)
    {
        NewGame();
        Build(0);
        return Staffed<Extractor>(106, 100, 1, workers);
    }

    [Fact]
    public void AResidenceBringsCitizensWhoWanderLeavingTrails()
    {
        NewGame();
        Build();
        var citizens = CitizenManager.Shared.ActiveCitizens.ToList();
        // One residence brings exactly two citizens, and with no workplace both count as
        // unemployed.
        Assert.Equal(2, citizens.Count);
        Assert.Contains("text LabelPopulation: 2", Screen());
        Assert.Contains("text LabelUnemployed: 2", Screen());
        // Start positions are captured so that the test can check that at least one citizen has
        // moved after ten seconds.
        var start = citizens.Select(c => c.transform.position).ToList();
        Run("wait 10");
        Assert.Contains(citizens, c => !start.Contains(c.transform.position));
        // The x coordinate stays a whole number, so citizens walk from tile to tile and do not end
        // up between tiles.
        Assert.All(citizens, c => Assert.Equal(0f, c.transform.position.x % 1f));
        // Walking leaves pooled trail objects behind, so the trail pool is no longer empty.
        Assert.NotEmpty(CitizenManager.Shared.TrailPool.ItensOnPool);
    }

    [Fact]
    public void WorkersGoInsideAndTheWorkplaceWorks()
    {
        var extractor = StaffedExtractor(2);
        Assert.Contains("text LabelWorkers: 2 / 2", Screen());
        Assert.Contains("text LabelUnemployed: 0", Screen());
        // Twenty seconds give both workers time to walk to the extractor, go inside and start
        // working.
        Run("wait 20");
        Assert.Equal(2, extractor.CurrentWorkers.Count);
        Assert.True(extractor.IsWorking);
        // The particle system on the Mesh child is what shows that the workplace is running.
        Assert.True(extractor.transform.FindChild("Mesh").GetComponent<ParticleSystem>().isPlaying);
        // The player still stands on the extractor after Staffed, so its screen line shows it as
        // selected.
        Assert.Contains(Screen(), l => l.StartsWith("building GreenExtractor (106, 100) selected working"));
        Assert.All(extractor.CurrentWorkers, c => Assert.IsType<StateWorking>(c.GetComponent<Brain>().CurrentState));

        // Both citizens already work here, so a third AddWorker finds nobody and shows a warning.
        Run("click WorkerManager.AddWorker");
        Assert.Contains("text LabelWarning: Nobody is free to work.", Screen());
    }

    [Fact]
    public void RemovingAWorkerSendsItBackToIdleLife()
    {
        var extractor = StaffedExtractor(1);
        Run("wait 20");
        var worker = extractor.CurrentWorkers.Single();
        // The extra wait lets the removed worker's state change before the checks run.
        Run("click WorkerManager.RemoveWorker", "wait 1");
        Assert.Null(worker.Workplace);
        Assert.Equal(0, extractor.WorkersCount);
        // A worker's Mesh is hidden while it is inside a building, and it shows again when the
        // worker is sent back to idle life.
        Assert.True(worker.transform.FindChild("Mesh").gameObject.activeSelf);
        Assert.False(extractor.IsWorking);
        // Both citizens now count as unemployed: the one that was removed and the one that was
        // never hired.
        Assert.Contains("text LabelUnemployed: 2", Screen());

        Run("click WorkerManager.RemoveWorker");
        Assert.Contains("text LabelWarning: Nobody works here.", Screen());
    }

    [Fact]
    public void ATiredWorkerRestsAtHomeThenGoesBack()
    {
        var extractor = StaffedExtractor(1);
        var worker = CitizenManager.Shared.ActiveCitizens.Single(c => c.Workplace != null);
        // With stamina set to 3, the worker tires during the 40 seconds and goes home.
        worker.Stamina = 3;
        Run("wait 40");
        Assert.IsType<StateResting>(worker.GetComponent<Brain>().CurrentState);
        Assert.False(worker.transform.FindChild("Mesh").gameObject.activeSelf);
        // The extractor stops because its only worker has left to rest.
        Assert.False(extractor.IsWorking);

        Run("wait 180");
        // The range of 3 below the maximum leaves room for stamina that was already spent after
        // the worker went back to work.
        Assert.InRange(worker.Stamina, worker.MaxStamina - 3, worker.MaxStamina);
        Assert.IsType<StateWorking>(worker.GetComponent<Brain>().CurrentState);
    }

    [Fact]
    public void DestroyingBuildingsFiresWorkersAndRemovesResidents()
    {
        var extractor = StaffedExtractor(2);
        // After Staffed the player stands on the extractor, so the delete button acts on it and
        // not on the residence.
        Run("wait 20", "click DeleteBuildingButton.DeleteBuilding", "wait 1");
        Assert.All(CitizenManager.Shared.ActiveCitizens, c => Assert.Null(c.Workplace));
        Assert.Equal(0, extractor.WorkersCount);
        // A deleted extractor drops its production flag and the tree it was working on.
        Assert.False(extractor.MaxProduction);
        Assert.True(extractor.CurrentResource == null);

        // Standing on the residence and deleting it removes every citizen, and the population
        // falls to 0.
        MoveTo(100, 100);
        Run("click DeleteBuildingButton.DeleteBuilding");
        Assert.Empty(CitizenManager.Shared.ActiveCitizens);
        Assert.Contains("text LabelPopulation: 0", Screen());
    }
}
