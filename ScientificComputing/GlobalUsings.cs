// MVSettings, MVCoordSys and MVGraphics of 004_MVc2 serve RalneMex and MVs2 under those names.
global using MVc2;
