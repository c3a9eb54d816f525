// Toolkit.Assert (001) shares its name with xunit's; in the tests the bare name means xunit's.
global using Assert = Xunit.Assert;
