/*
 * Tests the demo-data helpers against the shared AllDataTypesSimulationConfiguration fixture.
 * Randomizing a simulation configuration keeps every ID and name, marks the copy non-default and
 * modifiable, and gives values of the primitive types in RandomizedTypes a new value of the same
 * type. Randomizing model configuration properties moves the plain list into the ranged list.
 * Cloning a randomized configuration yields a separate object graph whose values come back as
 * JsonElements that convert to the original values.
 */
using System.Text.Json;
using TorleLor.Client.Library.Utility;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Resources.TestData;

namespace TorleLor.Tests.ClientCore;

public class DemoDataCreatorTests
{
    /// <summary>
    /// Types whose values the randomizer replaces; a property of any other type, such as DateTime
    /// or long, must keep its old value unchanged.
    /// </summary>
    private static readonly Type[] RandomizedTypes = [typeof(int), typeof(double), typeof(long), typeof(bool), typeof(string)];

    [Fact]
    public void RandomizeSimulationConfiguration_GivesEachPropertyANewValueOfItsTypeAndKeepsTheRest()
    {
        var source = AllDataTypesSimulationConfiguration.Configuration;

        var result = source.RandomizeSimulationConfiguration("Randomized");

        // The identifier is taken from the argument and IsDefault is forced to false, while both
        // IDs are carried over.
        Assert.Equal((source.SimulationID, source.SimulationConfigID, "Randomized", false),
            (result.SimulationID, result.SimulationConfigID, result.Identifier, result.IsDefault));
        Assert.Equal(source.Configurations.Count, result.Configurations.Count);
        foreach (var (before, after) in source.Configurations.Zip(result.Configurations))
        {
            // Each model configuration keeps its identity but becomes non-default and modifiable,
            // whatever the source said.
            Assert.Equal((before.ModelID, before.ModelConfigID, before.ModelIdentifier, before.ModelDisplayName, false, true),
                (after.ModelID, after.ModelConfigID, after.ModelIdentifier, after.ModelDisplayName, after.IsDefault, after.IsModifiable));
            // The monitor properties are shared by reference with the source, not copied, so
            // changing them on the result also changes the fixture.
            Assert.Same(before.MonitorProperties, after.MonitorProperties);
            Assert.Equal(before.ConfigurationProperties.ModelID, after.ConfigurationProperties.ModelID);
            Assert.Equal(before.ConfigurationProperties.ConfigurationProperties.Count, after.ConfigurationProperties.ConfigurationProperties.Count);
            foreach (var (old, randomized) in before.ConfigurationProperties.ConfigurationProperties.Zip(after.ConfigurationProperties.ConfigurationProperties))
            {
                Assert.Equal((old.PropertyName, old.Type, old.MetaData), (randomized.PropertyName, randomized.Type, randomized.MetaData));
                // Only the runtime type is checked, because a random draw may happen to repeat the
                // old value.
                if (RandomizedTypes.Contains(old.Type.Type))
                    Assert.IsType(old.Type.Type, randomized.Value);
                else
                    Assert.Equal(old.Value, randomized.Value);
            }
        }
        // The fixture still holds 123 after randomizing, which shows the source configuration is
        // not mutated in place.
        Assert.Equal(123, source.Configurations[0].ConfigurationProperties.ConfigurationProperties.Single(x => x.PropertyName == "Int32WithValue").Value);
    }

    [Fact]
    public void RandomizeModelConfigurationProperties_DrawsRangesOnlyWhenRangedAndToleratesMissingLists()
    {
        // The second constructor argument is null, the missing list the test name refers to, and
        // the third holds three ranged entries given as start, end and step.
        var dto = new ModelConfigurationPropertiesDto(Guid.NewGuid(), null!,
        [
            new("Ranged", typeof(int), 1, 2, 1, UseRanged: true),
            new("Single", typeof(double), 5.0, 6.0, 0.5, UseRanged: false),
            new("Dates", typeof(DateTime), new DateTime(2024, 1, 1), new DateTime(2024, 2, 1), 1, UseRanged: true),
        ]);

        var result = dto.RandomizeModelConfigurationProperties();

        // The null list comes back as an empty list rather than null.
        Assert.Empty(result.ConfigurationProperties);
        var ranged = result.RangeConfigurationProperties!;
        Assert.IsType<int>(ranged[0].StartValue);
        Assert.IsType<int>(ranged[0].EndValue);
        // For a ranged int the step is drawn again and falls between 0 and 99.
        Assert.InRange(ranged[0].StepValue, 0, 99);
        Assert.IsType<double>(ranged[1].StartValue);
        // For an entry with UseRanged off only the start is drawn: the end keeps 6.0, the step
        // drops from 0.5 to 0 and the flag stays false.
        Assert.Equal((6.0, 0.0, false), ((double)ranged[1].EndValue!, ranged[1].StepValue, ranged[1].UseRanged));
        // DateTime entries keep both bounds even when ranged, so dates are not drawn.
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)), ((DateTime)ranged[2].StartValue!, (DateTime)ranged[2].EndValue!));
    }

    [Fact]
    public void Clone_IsADeepCopyWhoseValuesConvertBackToTheirTypes()
    {
        var randomized = AllDataTypesSimulationConfiguration.Configuration.RandomizeSimulationConfiguration("Randomized");

        var clone = randomized.Clone();

        // A different list instance shows the clone is deep rather than a copied reference.
        Assert.NotSame(randomized.Configurations, clone.Configurations);
        Assert.Equal((randomized.SimulationConfigID, randomized.Identifier), (clone.SimulationConfigID, clone.Identifier));
        // Unlike RandomizedTypes this leaves out long and adds DateTime, so the round trip is
        // checked for dates as well.
        var checkedTypes = new[] { typeof(int), typeof(double), typeof(bool), typeof(string), typeof(DateTime) };
        var pairs = randomized.Configurations.SelectMany(x => x.ConfigurationProperties.ConfigurationProperties)
            .Zip(clone.Configurations.SelectMany(x => x.ConfigurationProperties.ConfigurationProperties))
            .Where(x => x.First.Value is not null && checkedTypes.Contains(x.First.Type.Type))
            .ToList();
        // Nine is the number of non-null properties of the checked types in the fixture, so the
        // count changes whenever the fixture does.
        Assert.Equal(9, pairs.Count);
        foreach (var (original, copy) in pairs)
        {
            Assert.Equal(original.Type, copy.Type);
            // A cloned value is held as a JsonElement, and converting it with the declared type
            // must give back the original value.
            Assert.Equal(original.Value, ((JsonElement)copy.Value!).RetrieveValueBasedOnType(copy.Type.Type));
        }
    }
}
