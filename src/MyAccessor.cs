using GLChart;
