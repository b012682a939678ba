// MVSettings, MVCoordSys and MVGraphics of MVc2 (MVc2/MVPlot.cs) serve RalneMex and MVs2 under those names.
global using MVc2;
