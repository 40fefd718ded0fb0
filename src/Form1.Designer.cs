using GLChart;

using DIO;
